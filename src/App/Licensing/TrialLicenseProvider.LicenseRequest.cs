/*
 * Loads a signing key, verifies signed licence blobs and reads their settings for a trial
 * licensing scheme. ValidateLicenseData loads the RSA key once from an encrypted embedded resource
 * and caches it in the shared SigningKey. It then splits the licence into a length-prefixed
 * signature and a payload, and asks VerifyRsaSignature to check the signature against the payload.
 * ParseSettings reads the same layout but does not check the signature. It decodes the payload as
 * UTF-16 text of pipe-separated key/value pairs and maps each known key, through a shared lookup
 * table built lazily, to a switch that sets instance fields. Both methods report a failure at any
 * step as false rather than throwing.
 */
namespace App.Licensing {
  internal partial class TrialLicenseProvider : System.ComponentModel.LicenseProvider {
    internal partial class LicenseRequest {
      /// <summary>
      /// Tells the JIT not to inline this method into its callers, so it stays a separate method at
      /// run time.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      internal static bool ValidateLicenseData(byte[] licence) {
        System.IO.BinaryReader reader;
        byte[] encrypted, key, iv;
        System.Security.Cryptography.SymmetricAlgorithm algorithm;
        System.Security.Cryptography.ICryptoTransform decryptor;
        System.IO.MemoryStream output;
        System.Security.Cryptography.CryptoStream cryptoStream;
        byte[] decrypted;
        int offset;
        System.IO.MemoryStream stream;
        System.IO.BinaryReader dataReader;
        byte[] signature, payload;
        // This outer handler turns every failure of the licence check into false. Examples are a
        // negative length prefix, a short buffer or an exception inside verification.
        try {
          // Errors while loading the key are swallowed so the licence check still runs. If the
          // failure comes before the new RsaKey is assigned, SigningKey stays default and loading
          // is retried on the next call. If it comes later, the partly filled key stays cached and
          // is not reloaded.
          try {
            // The key is loaded only while SigningKey is still default, so later calls go straight
            // to parsing the licence.
            if (SigningKey == default(RsaKey)) {
              // Opens an embedded manifest resource from the assembly that defines the resolved
              // type. The whole resource is read as the ciphertext.
              reader = new System.IO.BinaryReader(
                  System.Type.GetTypeFromHandle(
                      Runtime2.TypeHandles.Resolve
                      (0x0200006E)).Assembly
                  .GetManifestResourceStream(Config.StringTable.Get(0x000014D8)));
              reader.BaseStream.Position = 0L;
              encrypted = reader.ReadBytes((int)reader.BaseStream.Length);
              // Placeholder: the real 32-byte key goes here.
              key = new byte[32];
              // Placeholder: the real 16-byte IV goes here.
              iv = new byte[16];
              // The cipher comes from the string-table helper and is switched to CBC. The key and
              // IV must match those used to encrypt the resource, or decryption may throw and
              // leave SigningKey unset.
              algorithm = Config.StringTable.CreateCipher();
              algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
              decryptor = algorithm.CreateDecryptor(key, iv);
              output = new System.IO.MemoryStream();
              // Write mode pushes ciphertext through the decryptor and collects the plaintext in
              // output.
              cryptoStream = new System.Security.Cryptography.CryptoStream(output, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
              cryptoStream.Write(encrypted, 0, encrypted.Length);
              // FlushFinalBlock transforms the last block and removes its padding. Without it, the
              // tail of the key data would never reach output.
              cryptoStream.FlushFinalBlock();
              decrypted = output.ToArray();
              output.Close();
              cryptoStream.Close();
              reader.Close();
              SigningKey = new RsaKey(0x400);
              // offset is a cursor that ReadKeyChunk advances through decrypted. Parts are read in
              // a fixed order: modulus, exponent, then six private parts, so that order must match
              // the resource layout.
              offset = 0;
              SigningKey.Modulus = new RsaKeyPart(ReadKeyChunk(ref offset,
                decrypted));
              SigningKey.Exponent = new RsaKeyPart(ReadKeyChunk(ref offset,
                decrypted));
              // The private parts are read only if at least two bytes remain after the exponent.
              // For example, with 300 decrypted bytes, offset 298 reads them, while offset 299 or
              // 300 leaves a key with just modulus and exponent.
              if (offset < decrypted.Length - 0x01)
                {
                  SigningKey.PrivatePart1 = new RsaKeyPart(ReadKeyChunk(ref offset,
                    decrypted));
                  SigningKey.PrivatePart2 = new RsaKeyPart(ReadKeyChunk(ref offset,
                    decrypted));
                  SigningKey.PrivatePart3 = new RsaKeyPart(ReadKeyChunk(ref offset,
                    decrypted));
                  SigningKey.PrivatePart4 = new RsaKeyPart(ReadKeyChunk(ref offset,
                    decrypted));
                  SigningKey.PrivatePart5 = new RsaKeyPart(ReadKeyChunk(ref offset,
                    decrypted));
                  SigningKey.PrivatePart6 = new RsaKeyPart(ReadKeyChunk(ref offset,
                    decrypted));
                }
            }
          } catch {
          }
          // A null licence is rejected only after key loading, so even such a call leaves the key
          // cached.
          if (licence == default(byte[]))
            return false;
          // Licence layout is a little-endian Int32 signature length, then that many signature
          // bytes, then a payload that runs to the end. For example, 300 bytes with a prefix of
          // 128 give signature bytes 4 to 131 and a 168-byte payload (300 − 4 − 128).
          stream = new System.IO.MemoryStream(licence);
          dataReader = new System.IO.BinaryReader(stream);
          stream.Position = 0L;
          // A negative prefix makes ReadBytes throw, which ends in false. A prefix longer than the
          // data just returns the bytes that remain.
          signature = dataReader.ReadBytes(dataReader.ReadInt32());
          // The payload length uses the actual signature length, so the payload is exactly the
          // rest of the buffer. It is zero when the signature swallowed everything.
          payload = dataReader.ReadBytes((int)(stream.Length - 0x04L - signature.Length));
          dataReader.Close();
          if (TrialLicenseProvider.VerifyRsaSignature(SigningKey,
                     payload,
                     signature))
            return true;
          return false;
        } catch {
          return false;
        }
      }
      /// <summary>
      /// Fills this instance's settings from the licence payload, returning true unless something
      /// throws. Fields assigned before a failure keep their new values. Fields whose keys are
      /// absent keep the values from earlier calls.
      /// </summary>
      internal bool ParseSettings(byte[] licence) {
        try {
          System.IO.MemoryStream stream = new System.IO.MemoryStream(licence);
          System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
          stream.Position = 0L;
          byte[] signature = reader.ReadBytes(reader.ReadInt32());
          byte[] payload = reader.ReadBytes((int)(stream.Length - 0x04L - signature.Length));
          reader.Close();
          // The payload is decoded as UTF-16 little-endian text, matching the encoding
          // DecodeString uses for values.
          string text = System.Text.Encoding.Unicode.GetString(payload,
                                                              0,
                                                              payload.Length);
          // Both collections are emptied first, so after a failed parse they hold only what was
          // added before the error.
          bwd.Clear();
          extraSettings.Clear();
          string settings = text;
          char[] separators;
          separators = new[] {
            '|'
          };
          // The text alternates key, value, key, value. The loop runs parts.Length / 2 times, so a
          // trailing odd element is ignored. For example, "a|1|b|0|c" gives five parts, two pairs,
          // and "c" is dropped.
          var parts = settings.Split(separators);
          for (int i = 0; i < parts.Length / 0x02; i++) {
            string key;
            System.Collections.Generic.Dictionary<string,
              int> table;
            // Split never yields null elements, so every key reaches the lookup.
            if ((key = parts[i * 0x02]) != default(string)) {
              // The key-to-index table is built on first use and kept in the shared
              // LookupTable.Lookup, so all later calls and instances reuse it.
              if (LookupTable.Lookup == default(System.Collections.Generic.Dictionary<string,
                int>)) {
                // The capacity of 0x48 matches the 72 entries added, indices 0 to 0x47. If two
                // entries were the same string, Add would throw, the parse would return false and
                // Lookup would stay unset.
                table = new System.Collections.Generic.Dictionary<string,
                  int>(0x48);
                table.Add(Config.StringTable.Get(0x000014DC),
                        0);
                table.Add(Config.StringTable.Get(0x000014E0),
                        0x01);
                table.Add(Config.StringTable.Get(0x000014E4),
                        0x02);
                table.Add(Config.StringTable.Get(0x000014E8),
                        0x03);
                table.Add(Config.StringTable.Get(0x000014EC),
                        0x04);
                table.Add(Config.StringTable.Get(0x000014F0),
                        0x05);
                table.Add(Config.StringTable.Get(0x000014F4),
                        0x06);
                table.Add(Config.StringTable.Get(0x000014F8),
                        0x07);
                table.Add(Config.StringTable.Get(0x000014FC),
                        0x08);
                table.Add(Config.StringTable.Get(0x00001500),
                        0x09);
                table.Add(Config.StringTable.Get(0x00001504),
                        0x0A);
                table.Add(Config.StringTable.Get(0x00001508),
                        0x0B);
                table.Add(Config.StringTable.Get(0x0000150C),
                        0x0C);
                table.Add(Config.StringTable.Get(0x00001510),
                        0x0D);
                table.Add(Config.StringTable.Get(0x00001514),
                        0x0E);
                table.Add(Config.StringTable.Get(0x00001518),
                        0x0F);
                table.Add(Config.StringTable.Get(0x0000151C),
                        0x10);
                table.Add(Config.StringTable.Get(0x00001520),
                        0x11);
                table.Add(Config.StringTable.Get(0x00001524),
                        0x12);
                table.Add(Config.StringTable.Get(0x00001528),
                        0x13);
                table.Add(Config.StringTable.Get(0x0000152C),
                        0x14);
                table.Add(Config.StringTable.Get(0x00001530),
                        0x15);
                table.Add(Config.StringTable.Get(0x00001534),
                        0x16);
                table.Add(Config.StringTable.Get(0x00001538),
                        0x17);
                table.Add(Config.StringTable.Get(0x0000153C),
                        0x18);
                table.Add(Config.StringTable.Get(0x00001540),
                        0x19);
                table.Add(Config.StringTable.Get(0x00001544),
                        0x1A);
                table.Add(Config.StringTable.Get(0x00001548),
                        0x1B);
                table.Add(Config.StringTable.Get(0x0000154C),
                        0x1C);
                table.Add(Config.StringTable.Get(0x00001550),
                        0x1D);
                table.Add(Config.StringTable.Get(0x00001554),
                        0x1E);
                table.Add(Config.StringTable.Get(0x00001558),
                        0x1F);
                table.Add(Config.StringTable.Get(0x0000155C),
                        0x20);
                table.Add(Config.StringTable.Get(0x00001560),
                        0x21);
                table.Add(Config.StringTable.Get(0x00001564),
                        0x22);
                table.Add(Config.StringTable.Get(0x00001568),
                        0x23);
                table.Add(Config.StringTable.Get(0x0000156C),
                        0x24);
                table.Add(Config.StringTable.Get(0x00001570),
                        0x25);
                table.Add(Config.StringTable.Get(0x00001574),
                        0x26);
                table.Add(Config.StringTable.Get(0x00001578),
                        0x27);
                table.Add(Config.StringTable.Get(0x0000157C),
                        0x28);
                table.Add(Config.StringTable.Get(0x00001580),
                        0x29);
                table.Add(Config.StringTable.Get(0x00001584),
                        0x2A);
                table.Add(Config.StringTable.Get(0x00001588),
                        0x2B);
                table.Add(Config.StringTable.Get(0x0000158C),
                        0x2C);
                table.Add(Config.StringTable.Get(0x00001590),
                        0x2D);
                table.Add(Config.StringTable.Get(0x00001594),
                        0x2E);
                table.Add(Config.StringTable.Get(0x00001598),
                        0x2F);
                table.Add(Config.StringTable.Get(0x0000159C),
                        0x30);
                table.Add(Config.StringTable.Get(0x000015A0),
                        0x31);
                table.Add(Config.StringTable.Get(0x000015A4),
                        0x32);
                table.Add(Config.StringTable.Get(0x000015A8),
                        0x33);
                table.Add(Config.StringTable.Get(0x000015AC),
                        0x34);
                table.Add(Config.StringTable.Get(0x000015B0),
                        0x35);
                table.Add(Config.StringTable.Get(0x000015B4),
                        0x36);
                table.Add(Config.StringTable.Get(0x000015B8),
                        0x37);
                table.Add(Config.StringTable.Get(0x000015BC),
                        0x38);
                table.Add(Config.StringTable.Get(0x000015C0),
                        0x39);
                table.Add(Config.StringTable.Get(0x000015C4),
                        0x3A);
                table.Add(Config.StringTable.Get(0x000015C8),
                        0x3B);
                table.Add(Config.StringTable.Get(0x000015CC),
                        0x3C);
                table.Add(Config.StringTable.Get(0x000015D0),
                        0x3D);
                table.Add(Config.StringTable.Get(0x000015D4),
                        0x3E);
                table.Add(Config.StringTable.Get(0x000015D8),
                        0x3F);
                table.Add(Config.StringTable.Get(0x000015DC),
                        0x40);
                table.Add(Config.StringTable.Get(0x000015E0),
                        0x41);
                table.Add(Config.StringTable.Get(0x000015E4),
                        0x42);
                table.Add(Config.StringTable.Get(0x000015E8),
                        0x43);
                table.Add(Config.StringTable.Get(0x000015EC),
                        0x44);
                table.Add(Config.StringTable.Get(0x000015F0),
                        0x45);
                table.Add(Config.StringTable.Get(0x000015F4),
                        0x46);
                table.Add(Config.StringTable.Get(0x000015F8),
                        0x47);
                // The table is published only after every entry has been added, so a failed build
                // never leaves a partial table in Lookup.
                LookupTable.Lookup = table;
              }
              int index;
              // Keys not in the table are skipped without error.
              if (LookupTable.Lookup.TryGetValue(key,
                                     out index)) {
                // Each case converts the value at parts[2i + 1] with the parser for that field's
                // type and continues with the next pair. Only index 0x47 breaks out of the switch
                // to the nested-list handling below it.
                switch (index) {
                case 0x00:
                  // ParseBool yields true only for one exact string-table token. Any other text,
                  // including an empty value, sets the flag false.
                  checkSegment4 = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x01:
                  checkSegment5 = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x02:
                  hardwareKey = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x03:
                  serverUrl = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x04:
                  checkSegment6 = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x05:
                  checkSegment1 = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x06:
                  checkSegment2 = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x07:
                  checkSegment3 = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x08:
                  showHardFailureMessage = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x09:
                  showSoftFailureMessage = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x0A:
                  terminateOnFailure = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x0B:
                  bwq = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x0C:
                  bwr = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x0D:
                  bws = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x0E:
                  bwt = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x0F:
                  serviceUrl = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x10:
                  bwp = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x11:
                  bwv = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x12:
                  bww = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x13:
                  bwx = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x14:
                  hardFailureMessage = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x15:
                  bwz = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x16:
                  // ParseInt throws on non-numeric text. That aborts the whole parse with false,
                  // while the fields already set keep their new values.
                  mismatchTolerance = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x17:
                  softFailureMessage = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x18:
                  bxc = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x19:
                  bxd = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x1A:
                  bxe = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x1B:
                  ExpiresAfterDays = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x1C:
                  ExpirationDays = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x1D:
                  ExpiresOnDate = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x1E:
                  // ParseDate reads a fixed eight-digit year-month-day form. A shorter value or an
                  // invalid calendar date throws and makes the parse return false.
                  ExpirationDate = ParseDate(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x1F:
                  LimitsExecutions = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x20:
                  MaxExecutions = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x21:
                  LimitsRuntime = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x22:
                  MaxRuntimeMinutes = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x23:
                  bxn = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x24:
                  bxo = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x25:
                  LimitsInstances = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x26:
                  MaxInstances = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x27:
                  bxr = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x28:
                  bxs = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x29:
                  bxt = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x2A:
                  bxu = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x2B:
                  bxv = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x2C:
                  bxw = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x2D:
                  bxx = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x2E:
                  bxy = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x2F:
                  bxz = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x30:
                  byb = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x31:
                  byc = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x32:
                  byd = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x33:
                  bye = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x34:
                  byf = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x35:
                  byh = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x36:
                  byg = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x37:
                  bya = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x38:
                  byi = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x39:
                  byj = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x3A:
                  byk = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x3B:
                  byl = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x3C:
                  bym = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x3D:
                  byn = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x3E:
                  byp = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x3F:
                  byq = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x40:
                  byr = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x41:
                  bys = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x42:
                  byo = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x43:
                  byt = ParseBool(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x44:
                  byu = ParseInt(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x45:
                  byv = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x46:
                  byw = DecodeString(parts[i * 0x02 + 0x01]);
                  continue;
                case 0x47:
                  // Leaves the switch so the nested list encoded in this value is parsed into
                  // extraSettings.
                  break;
                // Every index in the table has its own case, so this branch is not reached with
                // the table as built above.
                default:
                  continue;
                }
                // This value is base64 of UTF-16 text that is itself a pipe-separated key/value
                // list, split the same way as the outer payload.
                string extra = DecodeString(parts[i * 0x02 + 0x01]);
                string extraText = extra;
                char[] extraSeparators;
                extraSeparators = new[] {
                  '|'
                };
                var pairs = extraText.Split(extraSeparators);
                // As in the outer loop, an odd trailing element is dropped. In each stored key and
                // value, occurrences of one string-table token are replaced by another before the
                // pair is added.
                for (int j = 0; j < pairs.Length / 0x02; j++)
                  extraSettings.Add(pairs[j * 0x02].Replace(Config.StringTable.Get(0x000015FC), Config.StringTable.Get(0x00000948)),
                          pairs[j * 0x02 + 0x01].Replace(Config.StringTable.Get(0x000015FC), Config.StringTable.Get(0x00000948)));
              }
            }
          }
          // This runs after all pairs, so bxr is forced false whenever any listed limit is on,
          // whatever value bxr got in the payload and wherever it appeared.
          if (ExpiresAfterDays || ExpiresOnDate || LimitsExecutions || LimitsRuntime || bxn || LimitsInstances)
            bxr = false;
        } catch {
          return false;
        }
        return true;
      }
      /// <summary>
      /// Uses the ordinal, case-sensitive string equality of ==, so only an exact match to the
      /// token is true. A null value gives false.
      /// </summary>
      internal bool ParseBool(string value) {
        if (value == Config.StringTable.Get(0x00000784))
          return true;
        return false;
      }
      /// <summary>
      /// Convert.ToInt32 returns 0 for null, throws FormatException for non-numeric text and throws
      /// OverflowException outside the Int32 range.
      /// </summary>
      internal int ParseInt(string value) => System.Convert.ToInt32(value);
      /// <summary>
      /// An empty value returns an empty string without base64 decoding. Otherwise the base64 bytes
      /// are read as UTF-16 little-endian and trimmed. Invalid base64 throws FormatException, and a
      /// null value throws on the Length check.
      /// </summary>
      internal string DecodeString(string value) {
        if (value.Length != 0) {
          byte[] bytes = System.Convert.FromBase64String(value);
          return System.Text.Encoding.Unicode.GetString(bytes,
                                                        0,
                                                        bytes.Length).Trim();
        }
        return "";
      }
      /// <summary>
      /// Reads positions 0–3 as the year, 4–5 as the month and 6–7 as the day, and ignores anything
      /// after the eighth character. Non-digits or out-of-range parts throw from Convert.ToInt32 or
      /// the DateTime constructor.
      /// </summary>
      internal System.DateTime ParseDate(string value) {
        string year = value.Substring(0,
                               4);
        string month = value.Substring(4,
                               2);
        string day = value.Substring(6,
                                 2);
        return new System.DateTime(System.Convert.ToInt32(year),
                                   System.Convert.ToInt32(month),
                                   System.Convert.ToInt32(day));
      }
      /// <summary>
      /// An explicit static constructor, even an empty one, stops the runtime from marking the type
      /// beforefieldinit. Static initialisation therefore happens on first access to the type
      /// rather than at an earlier time the runtime picks.
      /// </summary>
      static LicenseRequest() {
      }
      /// <summary>
      /// Constant helpers: AlwaysTrue returns true and AlwaysFalse returns false on every call.
      /// </summary>
      internal static bool AlwaysTrue() => true;
      internal static bool AlwaysFalse() => false;
    }
    internal partial class LicenseServerClient {
      /// <summary>
      /// The service instance is stored as object, so code that uses it must cast it back to
      /// LicenseWebService.
      /// </summary>
      private object webService;
      /// <summary>
      /// The web-service wrapper is created once per client, bound to the url passed in.
      /// </summary>
      public LicenseServerClient(string url) => webService = new LicenseWebService(url);
    }
  }
}
