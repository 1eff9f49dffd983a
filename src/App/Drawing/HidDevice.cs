/*
 * Talks to a USB HID device through Windows feature reports. SetupAPI enumeration keeps only
 * devices whose vendor and product IDs equal one of three fixed pairs. A given path, or the first
 * such device when the path is empty, is opened with CreateFile. Each request goes out as a
 * feature report with ID 2, with the command byte at index 1, and each reply comes back as a
 * feature report with ID 1. Private core methods build one request, exchange it and close their
 * handle; public methods hold a named single-count semaphore around those calls so that holders of
 * the same name take turns. Large transfers are split into chunks, several chunked paths retry
 * byte by byte on failure, a software TEA-style cipher encrypts text and 8-byte command headers,
 * and results are int codes where 0 means success.
 */
namespace App.Drawing
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// LicenseManager consults the provider named here when the static constructor at the end of
    /// the class runs its license validation.
    /// </summary>
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class HidDevice
    {
        /// <summary>
        /// FindDeviceCore accepts a device only when its attributes equal one of these three
        /// vendor/product pairs in both fields; the first two pairs share the same vendor ID value.
        /// </summary>
        private const ushort VendorId1 = 13961;
        private const ushort ProductId1 = 34658;
        private const ushort ProductId2 = 8224;
        private const ushort VendorId2 = 13961;
        private const ushort VendorId3 = 8224;
        private const ushort ProductId3 = 8224;
        /// <summary>
        /// SetupDiGetClassDevs flags, OR'd together in FindDeviceCore: list only devices that are
        /// present, and list them by device interface so SetupDiEnumDeviceInterfaces can walk them.
        /// </summary>
        private const short DigcfPresent = 2;
        private const short DigcfDeviceInterface = 0x10;
        /// <summary>
        /// Widened to an IntPtr and compared with the handles returned by SetupDiGetClassDevs and
        /// CreateFile, both of which return this value on failure.
        /// </summary>
        private const short InvalidHandleValue = -1;
        private const short ErrorNoMoreItems = 0x103;
        /// <summary>
        /// FindDeviceCore and OpenDevice ask for read and write access while sharing both with
        /// other handles, so several short-lived handles to one device can be open at once.
        /// </summary>
        private const uint GenericRead = 2147483648;
        private const uint GenericWrite = 0x40000000;
        private const uint FileShareRead = 1;
        private const uint FileShareWrite = 2;
        private const uint OpenExisting = 3;
        private const uint FileAttributeNormal = 0x80;
        /// <summary>
        /// Milliseconds passed to every WaitForSingleObject on the shared semaphore: 0xffff is
        /// 65535 ms, about 65.5 seconds.
        /// </summary>
        private const uint WaitTimeout = 0xffff;
        /// <summary>
        /// Highest address the byte, block and span methods accept (0x1ef = 495); WriteBlock and
        /// WriteByteCore apply wider limits of their own.
        /// </summary>
        private const short MaxAddress = 0x1ef;
        public const int ErrorInvalidParameter = -21;
        public const int ErrorBufferTooSmall = -22;
        public const int ErrorNotSupported = -23;
        public const int ErrorInvalidState = -24;
        public const int ErrorInvalidData = -50;
        private const int ErrorStringTooLong = -79;
        private const int ErrorDeviceNotFound = -92;
        private const int ErrorOpenFile = -8017;
        private const int ErrorReadFile = -8026;
        /// <summary>
        /// Unlike the other error constants this one is positive, so a caller that treats only
        /// negative results as errors will not see it as one.
        /// </summary>
        private const int ErrorKeyTooLong = 8025;
        private const int ErrorTextTooLong = -8035;
        public const int CommandRead = 0x61;
        public const int CommandWrite = 0x80;
        public const int CommandVerify = 0xe1;
        public const int CommandSeek = 80;
        public const int CommandStatusMask = 0x20;
        public const int CommandLength = 0x10;
        /// <summary>
        /// Opcode names for the byte placed at request index 1. The methods write literal values,
        /// several of which equal these, for example 18 in ReadBlock (CmdReadBlock) and 0x13 in
        /// WriteBlock (CmdWriteBlock).
        /// </summary>
        private const byte CmdReadShort = 1;
        private const byte CmdReadIntPair = 2;
        private const byte CmdReadShortB = 5;
        private const byte CmdTransform = 8;
        private const byte CmdSetKeyPart = 9;
        private const byte CmdReadByte = 0x10;
        private const byte CmdWriteByte = 0x11;
        private const byte CmdReadBlock = 0x12;
        private const byte CmdWriteBlock = 0x13;
        private const byte CmdStatus = 0x20;
        private const byte CmdQuery = 0x24;
        private const byte CmdGenerateKey = 0x30;
        private const byte CmdGetPublicKey = 0x31;
        private const byte CmdWriteKeyTriple = 50;
        private const byte CmdReadKeyTripleB = 0x33;
        private const byte CmdEncryptChunk = 0x34;
        private const byte CmdDecryptChunk = 0x35;
        private const byte CmdWriteKeyPair = 0x36;
        private const byte CmdReadKeyTriple = 0x37;
        private const byte CmdSign = 0x51;
        private const byte CmdVerifySignature = 0x52;
        private const byte CmdSignB = 0x53;
        private const byte CmdReadKeyBytes = 0x53;
        /// <summary>
        /// Sizes that match literals used below: 0x19 for short request buffers, 0xff for Transfer
        /// buffers, and 0xfb, 0xf9, 0xe8 and 0xfc for the packet, data-stream, block-stream and
        /// large-block chunk sizes.
        /// </summary>
        private const byte ShortReportSize = 0x10;
        private const byte ReportSize = 0x19;
        private const byte PacketSize = 0xff;
        private const byte LargeChunkSize = 0xfc;
        private const byte StreamChunkSize = 0xf9;
        private const byte PacketChunkSize = 0xfb;
        private const byte PasswordSize = 8;
        private const byte PasswordReportSize = 9;
        private const byte BlockStreamChunkSize = 0xe8;
        private const byte MaxTextLength = 200;
        /// <summary>
        /// Opcodes sent through SendCommand and its callers, for example 0x71 by ReadDeviceInfo,
        /// 0x7b by ReadSerialNumber and 0x76 to 0x78 by the encrypted header commands.
        /// </summary>
        private const byte CmdReadDeviceInfo = 0x71;
        private const byte CmdReserved = 0x72;
        private const byte CmdReadVendorId = 0x73;
        private const byte CmdReadProductId = 0x74;
        private const byte CmdResetStatus = 0x75;
        private const byte CmdWordCommand = 0x76;
        private const byte CmdFlagCommand = 0x77;
        private const byte CmdHeaderCommand = 120;
        private const byte CmdWriteStatusText = 0x79;
        private const byte CmdWriteStatusFlag = 0x7a;
        private const byte CmdReadSerialNumber = 0x7b;
        private const byte CmdReadBytePair = 0x7c;
        private const byte CmdWriteLargeChunk = 0x80;
        private const byte CmdBeginLargeBlock = 0x81;
        private const byte CmdSendString = 130;
        private const byte CmdWriteData = 0x84;
        private const byte CmdReadData = 0x85;
        private const byte CmdExecuteBytes = 0x86;
        private const byte CmdSendPair = 0x87;
        private const byte CmdClear = 0x88;
        private const byte CmdReset = 0x89;
        private const byte CmdReadPacket = 0x8a;
        private const byte CmdWritePacket = 0x8b;
        private const byte CmdReadCount = 140;
        private const byte CmdWriteBlockStream = 0x8d;
        private const byte CmdReadBlockStream = 0x8e;
        private const byte CmdWriteNamedBlock = 0x8f;

        /// <summary>
        /// Fills the WordFlags record with the device attributes; FindDeviceCore compares its
        /// VendorId and ProductId fields with the fixed pairs.
        /// </summary>
        [DllImport("HID.dll", EntryPoint = "HidD_GetAttributes")]
        private static extern bool HidD_GetAttributes(IntPtr device, ref WordFlags attributes);
        /// <summary>
        /// Writes the HID interface class GUID into a FixedByteBlock, which FindDeviceCore passes
        /// to both SetupAPI calls as the class to list.
        /// </summary>
        [DllImport("HID.dll", EntryPoint = "HidD_GetHidGuid")]
        private static extern int HidD_GetHidGuid(ref FixedByteBlock hidGuid);
        /// <summary>
        /// Preparsed data must be released with HidD_FreePreparsedData; GetFeatureReport,
        /// SetFeatureReport and GetChunkSize free it on each path that follows a successful call.
        /// </summary>
        [DllImport("HID.dll", EntryPoint = "HidD_GetPreparsedData")]
        private static extern bool HidD_GetPreparsedData(IntPtr device, ref IntPtr preparsedData);
        /// <summary>
        /// The HID parser's success status is a positive NTSTATUS-style value, so callers test the
        /// result with &gt; 0; the capabilities record supplies FeatureReportByteLength.
        /// </summary>
        [DllImport("HID.dll", EntryPoint = "HidP_GetCaps")]
        private static extern int HidP_GetCaps(IntPtr preparsedData, ref ShortRecord capabilities);
        [DllImport("HID.dll", EntryPoint = "HidD_FreePreparsedData")]
        private static extern bool HidD_FreePreparsedData(IntPtr preparsedData);
        /// <summary>
        /// The first byte of report is the report ID, and length tells the driver how many bytes of
        /// the buffer to send.
        /// </summary>
        [DllImport("HID.dll", EntryPoint = "HidD_SetFeature")]
        private static extern bool HidD_SetFeature(IntPtr device, byte[] report, int length);
        [DllImport("HID.dll", EntryPoint = "HidD_GetFeature")]
        private static extern bool HidD_GetFeature(IntPtr device, byte[] report, int length);
        /// <summary>
        /// The ANSI ("A") entry points are used throughout, so device paths and text pass through
        /// the system ANSI code page.
        /// </summary>
        [DllImport("SetupApi.dll", EntryPoint = "SetupDiGetClassDevsA")]
        private static extern IntPtr SetupDiGetClassDevs(ref FixedByteBlock classGuid, int enumerator, int parentWindow, int flags);
        [DllImport("SetupApi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList")]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
        /// <summary>
        /// The detail record receives the device path as ANSI bytes in its Name field;
        /// FindDeviceCore passes 300 as its size and sets its Size field before each call.
        /// </summary>
        [DllImport("SetupApi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetailA")]
        private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref RecordWithBlock interfaceData, ref NameBuffer detail, int detailSize, ref int requiredSize, int deviceInfoData);
        [DllImport("SetupApi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces")]
        private static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, int deviceInfoData, ref FixedByteBlock interfaceClassGuid, int memberIndex, ref RecordWithBlock interfaceData);
        /// <summary>
        /// With no CharSet the string marshals as ANSI, so this returns the byte length of the ANSI
        /// form. Callers size their byte buffers with it, and for a double-byte code page it can
        /// exceed text.Length.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "lstrlenA")]
        public static extern int lstrlenA(string text);
        /// <summary>
        /// Copies length bytes from the marshalled ANSI copy of source into destination. Callers
        /// use it to turn strings into raw bytes; the terminator is included only when length
        /// counts it.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void RtlMoveMemory(byte[] destination, string source, int length);
        /// <summary>
        /// The StringBuilder marshals as a native ANSI buffer that receives the bytes and is
        /// converted back into the builder up to its first NUL. Callers use it to turn byte arrays
        /// back into strings.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void RtlMoveMemory(StringBuilder destination, byte[] source, int length);
        [DllImport("kernel32.dll", EntryPoint = "CreateFileA")]
        private static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, uint securityAttributes, uint creationDisposition, uint flagsAndAttributes, uint templateFile);
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        private static extern int CloseHandle(IntPtr handle);
        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        private static extern int GetLastError();
        /// <summary>
        /// Opens the semaphore if an object with this name already exists, otherwise creates it
        /// with count 1 and maximum 1, so every handle to the name shares one lock.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateSemaphoreA")]
        private static extern IntPtr CreateSemaphore(int securityAttributes, int initialCount, int maximumCount, string name);
        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject")]
        private static extern int WaitForSingleObject(IntPtr handle, uint milliseconds);
        [DllImport("kernel32.dll", EntryPoint = "ReleaseSemaphore")]
        private static extern int ReleaseSemaphore(IntPtr semaphore, int releaseCount, int previousCount);

        /// <summary>
        /// new char[2] holds two '\0' characters, so TrimEnd strips the trailing NULs left in a
        /// fixed-size name buffer after decoding it with the default encoding.
        /// </summary>
        private static string BytesToString(byte[] data)
        {
            char[] trimChars = new char[2];
            Encoding defaultEncoding = Encoding.Default;
            return defaultEncoding.GetString(data).TrimEnd(trimChars);
        }

        /// <summary>
        /// Parses a hex string by table lookup rather than by character arithmetic, so its digits
        /// can be changed by changing the string table.
        /// </summary>
        private uint HexToUInt(string hex)
        {
            // A character equal to entry i counts as digit i. Entry 0x2cc is digit 0, and PadHex
            // and PadName pad with that same entry, so padding never changes a parsed value.
            string[] digits = new string[] { Config.StringTable.Get(0x2cc), Config.StringTable.Get(0x784), Config.StringTable.Get(0x788), Config.StringTable.Get(0x78c), Config.StringTable.Get(0x790), Config.StringTable.Get(0x794), Config.StringTable.Get(0x798), Config.StringTable.Get(0x79c), Config.StringTable.Get(0x7a0), Config.StringTable.Get(0x7a4), Config.StringTable.Get(0x7a8), Config.StringTable.Get(0x7ac), Config.StringTable.Get(0x7b0), Config.StringTable.Get(0x7b4), Config.StringTable.Get(0x7b8), Config.StringTable.Get(0x7bc) };
            hex = hex.ToUpper();
            int weight = 1;
            int value = 0;
            // Walks from the rightmost character with weight 1, multiplying the weight by 16 for
            // each step left. Example: if the last character matches entry 10 and the one before
            // matches entry 1, the result is 10 + 1*16 = 26. A character that matches no entry
            // counts as 0 instead of raising an error.
            for (int position = hex.Length; position > 0; position--)
            {
                string character = hex.Substring(position - 1, 1);
                int digit = 0;
                for (int i = 0; i < 0x10; i++)
                {
                    if (character == digits[i])
                    {
                        digit = i;
                    }
                }
                value += digit * weight;
                // Unchecked int arithmetic: after eight digits the weight reaches 16^8 = 2^32,
                // which wraps to 0, so characters before the last eight add nothing. Up to eight
                // digits the bits survive the final uint cast even when value has gone negative.
                weight *= 0x10;
            }
            return (uint)value;
        }

        /// <summary>
        /// Same as the three-argument form, writing decoded bytes from index 0.
        /// </summary>
        private int HexToBytes(string hex, ref byte[] output)
        {
            return this.HexToBytes(hex, ref output, 0);
        }

        /// <summary>
        /// Each pair of characters becomes one byte at output[offset + n], and the return value is
        /// length/2. The hex length must be even, because an odd length makes the last
        /// Substring(position, 2) throw. Output must already have room for offset + length/2 bytes,
        /// since the array is never resized.
        /// </summary>
        private int HexToBytes(string hex, ref byte[] output, int offset)
        {
            int length = hex.Length;
            int result = length / 2;
            int index = 0;
            for (int position = 0; position < length; position += 2)
            {
                string pair = hex.Substring(position, 2);
                output[index + offset] = (byte)this.HexToUInt(pair);
                index++;
            }
            return result;
        }

        /// <summary>
        /// Encrypts one 8-byte block with the TEA round function. Key hex pairs fill up to 16 key
        /// bytes, which are packed into four little-endian words k0..k3. The block is read as two
        /// little-endian words, v0 from bytes 0-3 and v1 from bytes 4-7. All input bytes are read
        /// before any output byte is written, so input and output may be the same array.
        /// </summary>
        public void EncryptBlock(byte[] input, byte[] output, string key)
        {
            uint[] keyBytes = new uint[0x10];
            uint delta = 0x9E3779B9;
            uint sum = 0;
            int index = 0;
            // A key shorter than 32 hex characters leaves its remaining key bytes at 0. More than
            // 32 characters indexes past keyBytes, and an odd length makes the last Substring
            // throw.
            for (int position = 1; position <= key.Length; position += 2)
            {
                keyBytes[index] = this.HexToUInt(key.Substring(position - 1, 2));
                index++;
            }
            uint k0 = 0;
            uint k1 = 0;
            uint k2 = 0;
            uint k3 = 0;
            for (int i = 0; i <= 3; i++)
            {
                // Little-endian packing: key bytes 01 02 03 04 give k0 = 0x04030201, and the same
                // pattern applies to the block words below.
                k0 |= keyBytes[i] << (i * 8);
                k1 |= keyBytes[i + 4] << (i * 8);
                k2 |= keyBytes[i + 8] << (i * 8);
                k3 |= keyBytes[i + 12] << (i * 8);
            }
            uint v0 = 0;
            uint v1 = 0;
            for (int i = 0; i <= 3; i++)
            {
                uint value = input[i];
                v0 |= value << (i * 8);
                value = input[i + 4];
                v1 |= value << (i * 8);
            }
            // 32 rounds; sum grows by delta before each round, so round n uses n*delta mod 2^32.
            // All additions and shifts wrap in unchecked uint arithmetic.
            for (int round = 0x20; round > 0; round--)
            {
                sum += delta;
                v0 += ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
                v1 += ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3);
            }
            for (int i = 0; i <= 3; i++)
            {
                // The words are written back byte by byte in little-endian order, mirroring how
                // they were read.
                output[i] = Convert.ToByte((v0 >> (i * 8)) & 0xff);
                output[i + 4] = Convert.ToByte((v1 >> (i * 8)) & 0xff);
            }
        }

        /// <summary>
        /// Inverse of EncryptBlock with the same key parsing and byte order. A block encrypted
        /// there with the same key comes back unchanged.
        /// </summary>
        public void DecryptBlock(byte[] input, byte[] output, string key)
        {
            uint[] keyBytes = new uint[0x10];
            uint delta = 0x9E3779B9;
            // 0xC6EF3720 equals 32 × 0x9E3779B9 reduced mod 2^32, the sum EncryptBlock reaches
            // after its last round. Subtracting delta once per round brings it back to 0.
            uint sum = 0xC6EF3720;
            int index = 0;
            for (int position = 1; position <= key.Length; position += 2)
            {
                keyBytes[index] = this.HexToUInt(key.Substring(position - 1, 2));
                index++;
            }
            uint k0 = 0;
            uint k1 = 0;
            uint k2 = 0;
            uint k3 = 0;
            for (int i = 0; i <= 3; i++)
            {
                k0 |= keyBytes[i] << (i * 8);
                k1 |= keyBytes[i + 4] << (i * 8);
                k2 |= keyBytes[i + 8] << (i * 8);
                k3 |= keyBytes[i + 12] << (i * 8);
            }
            uint v0 = 0;
            uint v1 = 0;
            for (int i = 0; i <= 3; i++)
            {
                uint value = input[i];
                v0 |= value << (i * 8);
                value = input[i + 4];
                v1 |= value << (i * 8);
            }
            int round = 0x20;
            // Undoes the rounds in reverse order: v1 first, using the current sum, then v0, then
            // sum drops by delta. while (round-- > 0) runs exactly 32 times, matching
            // EncryptBlock.
            while (round-- > 0)
            {
                v1 -= ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3);
                v0 -= ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
                sum -= delta;
            }
            for (int i = 0; i <= 3; i++)
            {
                output[i] = Convert.ToByte((v0 >> (i * 8)) & 0xff);
                output[i + 4] = Convert.ToByte((v1 >> (i * 8)) & 0xff);
            }
        }

        public string EncryptText(string text, string key)
        {
            byte[] block = new byte[8];
            byte[] encrypted = new byte[8];
            // The +1 counts the terminating NUL of the marshalled ANSI string, so the terminator
            // is encrypted along with the text.
            int byteCount = lstrlenA(text) + 1;
            int size;
            // At least one full block: short text is zero-padded to 8 bytes, since source starts
            // as all zeros. Example: "abc" gives byteCount 4 and size 8.
            if (byteCount < 8)
            {
                size = 8;
            }
            else
            {
                size = byteCount;
            }
            byte[] source = new byte[size];
            byte[] result = new byte[size];
            RtlMoveMemory(source, text, byteCount);
            source.CopyTo(result, 0);
            // Only whole 8-byte blocks at offsets 0, 8, ... up to size-8 are encrypted. Trailing
            // bytes, when size is not a multiple of 8, keep the plain values from the CopyTo
            // above. Example: "hello world" is 11 bytes plus the NUL = 12, so bytes 0-7 are
            // encrypted and bytes 8-11 stay as they were.
            for (int offset = 0; offset <= size - 8; offset += 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    block[i] = source[i + offset];
                }
                this.EncryptBlock(block, encrypted, key);
                for (int i = 0; i < 8; i++)
                {
                    result[i + offset] = encrypted[i];
                }
            }
            string hex = "";
            for (int i = 0; i <= size - 1; i++)
            {
                // Each byte is formatted with the format string from entry 0x7c0 and appended;
                // DecryptText parses the result back two characters per byte.
                hex += result[i].ToString(Config.StringTable.Get(0x7c0));
            }
            return hex;
        }

        public string DecryptText(string hex, string key)
        {
            byte[] block = new byte[8];
            byte[] decrypted = new byte[8];
            int length = hex.Length;
            // The input must have an even length; each pair becomes one byte through HexToUInt.
            int size = length / 2;
            byte[] source = new byte[size];
            byte[] result = new byte[size];
            int index = 0;
            for (int position = 1; position <= length; position += 2)
            {
                string pair = hex.Substring(position - 1, 2);
                source[index] = Convert.ToByte(this.HexToUInt(pair));
                index++;
            }
            source.CopyTo(result, 0);
            // The same whole-block rule as EncryptText, so a ciphertext from there decrypts block
            // for block and its plain tail passes through unchanged.
            for (int offset = 0; offset <= size - 8; offset += 8)
            {
                for (int i = 0; i < 8; i++)
                {
                    block[i] = source[i + offset];
                }
                this.DecryptBlock(block, decrypted, key);
                for (int i = 0; i < 8; i++)
                {
                    result[i + offset] = decrypted[i];
                }
            }
            // The marshalled builder is read back up to its first NUL, so the terminator and zero
            // padding added by EncryptText end the returned text.
            StringBuilder builder = new StringBuilder("", size);
            RtlMoveMemory(builder, result, size);
            return builder.ToString();
        }

        private bool FindDevice(int index, ref int count, ref string path)
        {
            return this.FindDeviceCore(index, ref count, ref path);
        }

        /// <summary>
        /// Walks present HID interfaces in enumeration order and returns true at the match whose
        /// zero-based position among matching devices equals index, with path set to that device.
        /// count is reset to 0 and counts the matches passed over. On a false return, path may
        /// still hold the last interface examined.
        /// </summary>
        private bool FindDeviceCore(int index, ref int count, ref string path)
        {
            RecordWithBlock interfaceData = default(RecordWithBlock);
            FixedByteBlock hidGuid = default(FixedByteBlock);
            NameBuffer detail = default(NameBuffer);
            WordFlags attributes = default(WordFlags);
            int memberIndex = 0;
            count = 0;
            // The HID class GUID both selects which devices are listed and filters the interface
            // enumeration below.
            HidD_GetHidGuid(ref hidGuid);
            IntPtr deviceInfo = SetupDiGetClassDevs(ref hidGuid, 0, 0, DigcfPresent | DigcfDeviceInterface);
            // An invalid list handle means nothing to enumerate or free, so the method returns
            // false at once.
            if (deviceInfo == new IntPtr(InvalidHandleValue))
            {
                return false;
            }
            // SetupAPI checks this size field against its own structure size before filling the
            // record, so it must be set before the first enumeration call.
            interfaceData.Size = Marshal.SizeOf(interfaceData);
            // The loop ends when enumeration returns false, which happens once memberIndex passes
            // the last interface in the list.
            while (SetupDiEnumDeviceInterfaces(deviceInfo, 0, ref hidGuid, memberIndex, ref interfaceData))
            {
                if (GetLastError() == ErrorNoMoreItems)
                {
                    break;
                }
                // The detail record's size field must be the API's fixed header size, which
                // depends on pointer size: here it is the structure size less 0xff on 32-bit and 8
                // on 64-bit. A wrong value makes SetupDiGetDeviceInterfaceDetail fail.
                if (IntPtr.Size == 4)
                {
                    detail.Size = Marshal.SizeOf(detail) - 0xff;
                }
                else
                {
                    detail.Size = 8;
                }
                int requiredSize = 0;
                // A failure here frees the list and ends the whole search with false, even if
                // later interfaces would have matched.
                if (!SetupDiGetDeviceInterfaceDetail(deviceInfo, ref interfaceData, ref detail, 300, ref requiredSize, 0))
                {
                    SetupDiDestroyDeviceInfoList(deviceInfo);
                    return false;
                }
                path = BytesToString(detail.Name);
                // The handle is opened only to read attributes and is closed on each path below;
                // callers reopen the device later from path.
                IntPtr handle = CreateFile(path, GenericRead | GenericWrite, FileShareRead | FileShareWrite, 0, OpenExisting, 0, 0);
                if (handle != new IntPtr(InvalidHandleValue))
                {
                    if (HidD_GetAttributes(handle, ref attributes))
                    {
                        bool matches = (attributes.ProductId == ProductId1 && attributes.VendorId == VendorId1)
                            || (attributes.ProductId == ProductId2 && attributes.VendorId == VendorId2)
                            || (attributes.ProductId == ProductId3 && attributes.VendorId == VendorId3);
                        if (matches)
                        {
                            // The index-th match returns before count is incremented, so count
                            // equals index there. Example: index 1 passes the first match (count
                            // becomes 1) and returns at the second.
                            if (index == count)
                            {
                                // The list and the handle are both released before returning true,
                                // so nothing stays open after the search.
                                SetupDiDestroyDeviceInfoList(deviceInfo);
                                CloseHandle(handle);
                                return true;
                            }
                            count = count + 1;
                        }
                    }
                    CloseHandle(handle);
                }
                memberIndex++;
            }
            SetupDiDestroyDeviceInfoList(deviceInfo);
            return false;
        }

        /// <summary>
        /// Reads one feature report with ID 1 into a 0x200-byte scratch buffer and copies its first
        /// length bytes, starting at index 0, into buffer. The driver is asked for
        /// FeatureReportByteLength bytes, so buffer only needs to hold length bytes, not the whole
        /// report.
        /// </summary>
        private bool GetFeatureReport(IntPtr handle, byte[] buffer, int length)
        {
            byte[] report = new byte[0x200];
            IntPtr preparsedData = IntPtr.Zero;
            ShortRecord caps = default(ShortRecord);
            if (!HidD_GetPreparsedData(handle, ref preparsedData))
            {
                return false;
            }
            if (!(HidP_GetCaps(preparsedData, ref caps) > 0))
            {
                HidD_FreePreparsedData(preparsedData);
                return false;
            }
            bool result = true;
            // Report ID 1 goes in byte 0, as HidD_GetFeature expects, so the driver knows which
            // feature report to return.
            report[0] = 1;
            bool success = HidD_GetFeature(handle, report, caps.FeatureReportByteLength);
            if (success)
            {
                // The copy happens only on success; after a failed read, buffer keeps whatever the
                // caller put in it.
                for (int i = 0; i < length; i++)
                {
                    buffer[i] = report[i];
                }
            }
            result &= success;
            // Freed whether or not the read succeeded, since the preparsed data was only needed
            // for the report length.
            HidD_FreePreparsedData(preparsedData);
            return result;
        }

        /// <summary>
        /// Sends a feature report with ID 2. Byte 0 of the caller's buffer is ignored and bytes
        /// 1..length are copied, so callers put the command at index 1 and count length from there;
        /// for example ReadShort passes 1 to send just its command byte. Bytes after length stay
        /// zero up to FeatureReportByteLength, the size actually sent.
        /// </summary>
        private bool SetFeatureReport(IntPtr handle, byte[] buffer, int length)
        {
            byte[] report = new byte[0x200];
            IntPtr preparsedData = IntPtr.Zero;
            ShortRecord caps = default(ShortRecord);
            if (!HidD_GetPreparsedData(handle, ref preparsedData))
            {
                return false;
            }
            if (!(HidP_GetCaps(preparsedData, ref caps) > 0))
            {
                HidD_FreePreparsedData(preparsedData);
                return false;
            }
            bool result = true;
            // Report ID 2 is placed here regardless of what the caller left at index 0 of its
            // buffer.
            report[0] = 2;
            for (int i = 0; i < length; i++)
            {
                report[i + 1] = buffer[i + 1];
            }
            bool success = HidD_SetFeature(handle, report, caps.FeatureReportByteLength);
            result &= success;
            HidD_FreePreparsedData(preparsedData);
            return result;
        }

        /// <summary>
        /// Turns FindDevice's boolean into this class's status codes: 0 with path set, or
        /// ErrorDeviceNotFound.
        /// </summary>
        private int FindDevicePath(int index, ref string path)
        {
            int count = 0;
            if (!this.FindDevice(index, ref count, ref path))
            {
                return ErrorDeviceNotFound;
            }
            return 0;
        }

        /// <summary>
        /// Tries devices from index start upward: it writes id with SetDeviceId, reads back with
        /// ReadDeviceId, and returns 0 with path set at the first device whose read-back equals
        /// expected. A device that rejects the write is skipped. Running out of devices returns
        /// ErrorDeviceNotFound as soon as FindDevice fails, and the search stops after index 255.
        /// </summary>
        private int ScanDevices(int start, int id, int expected, ref string path)
        {
            int count = 0;
            int readId = 0;
            for (int index = start; index < 0x100; index++)
            {
                if (!this.FindDevice(index, ref count, ref path))
                {
                    return ErrorDeviceNotFound;
                }
                int result = this.SetDeviceId(id, path);
                if (result != 0)
                {
                    continue;
                }
                result = this.ReadDeviceId(ref readId, path);
                if (result == 0 && readId == expected)
                {
                    return 0;
                }
            }
            return ErrorDeviceNotFound;
        }

        /// <summary>
        /// Opens path with read/write access and shared access and stores the handle; an empty path
        /// is replaced by the first matching device. On a 0 return the caller owns the handle and
        /// must close it, which the core methods here do on their exit paths. A failed open returns
        /// ErrorDeviceNotFound and leaves the invalid-handle value in handle.
        /// </summary>
        private int OpenDevice(ref IntPtr handle, string path)
        {
            if (path.Length < 1)
            {
                string foundPath = "";
                int count = 0;
                if (!this.FindDevice(0, ref count, ref foundPath))
                {
                    return ErrorDeviceNotFound;
                }
                handle = CreateFile(foundPath, GenericRead | GenericWrite, FileShareRead | FileShareWrite, 0, OpenExisting, FileAttributeNormal, 0);
            }
            else
            {
                handle = CreateFile(path, GenericRead | GenericWrite, FileShareRead | FileShareWrite, 0, OpenExisting, FileAttributeNormal, 0);
            }
            if (handle == new IntPtr(InvalidHandleValue))
            {
                return ErrorDeviceNotFound;
            }
            return 0;
        }

        /// <summary>
        /// Reads five bytes of a feature report without sending a request first and returns bytes
        /// 0-3 in order. ReadDeviceId assembles them into an int; -93 means the read failed.
        /// </summary>
        private int ReadIdBytes(ref byte b0, ref byte b1, ref byte b2, ref byte b3, string path)
        {
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            if (!this.GetFeatureReport(handle, response, 5))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            b0 = response[0];
            b1 = response[1];
            b2 = response[2];
            b3 = response[3];
            return 0;
        }

        /// <summary>
        /// Sends command 3 with the four bytes at indices 2-5; length 5 makes SetFeatureReport copy
        /// indices 1 to 5. Only acceptance of the report is checked, and no reply is read.
        /// </summary>
        private int WriteIdBytes(byte b0, byte b1, byte b2, byte b3, string path)
        {
            byte[] request = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 3;
            request[2] = b0;
            request[3] = b1;
            request[4] = b2;
            request[5] = b3;
            if (!this.SetFeatureReport(handle, request, 5))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            return 0;
        }

        /// <summary>
        /// Same layout as WriteIdBytes but with command 4; SetDeviceIdB and ReadDeviceSettingB go
        /// through here.
        /// </summary>
        private int WriteIdBytesB(byte b0, byte b1, byte b2, byte b3, string path)
        {
            byte[] request = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 4;
            request[2] = b0;
            request[3] = b1;
            request[4] = b2;
            request[5] = b3;
            if (!this.SetFeatureReport(handle, request, 5))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            return 0;
        }

        /// <summary>
        /// Sends command 1 and reads one byte back. value is that single byte, so it lies in 0..255
        /// despite the short type.
        /// </summary>
        private int ReadShort(ref short value, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 1;
            if (!this.SetFeatureReport(handle, request, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            value = response[0];
            return 0;
        }

        /// <summary>
        /// Sends command 2 and reads 8 bytes, which become two 32-bit values.
        /// </summary>
        private int ReadIntPair(ref int first, ref int second, string path)
        {
            int[] values = new int[8];
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 2;
            if (!this.SetFeatureReport(handle, request, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 8))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            for (int i = 0; i < 8; i++)
            {
                values[i] = response[i];
            }
            // Big-endian: byte 0 is the most significant. Example: reply bytes 00 00 01 02 give
            // first = 0x0102 = 258. ReadDeviceId uses the opposite order.
            first = (((values[3] | (values[2] << 8)) | (values[1] << 0x10)) | (values[0] << 0x18));
            second = (((values[7] | (values[6] << 8)) | (values[5] << 0x10)) | (values[4] << 0x18));
            return 0;
        }

        /// <summary>
        /// Reads length bytes starting at address into output[offset...]; the 8-byte password from
        /// ParsePassword goes with each request. Error codes: -81 bad address, -87 length over 255,
        /// -88 range past MaxAddress, -93 send failed, -94 reply failed, -83 nonzero device status.
        /// </summary>
        private int ReadBlock(byte[] output, int address, int length, byte[] password, string path, int offset)
        {
            byte[] request = new byte[0x200];
            byte[] response = new byte[0x200];
            // Range rules: the start must lie in 0..0x1ef, the length must be at most 255, and
            // address + length must be at most 0x1ef. Example: address 0x1e0 with length 16 gives
            // 0x1f0 and returns -88.
            if ((address > MaxAddress) || (address < 0))
            {
                return -81;
            }
            if (length > 0xff)
            {
                return -87;
            }
            if ((length + address) > MaxAddress)
            {
                return -88;
            }
            // The address is split into a doubled high byte and the low byte. Example: 0x150 gives
            // high 2 and low 0x50; 0xff gives 0 and 0xff.
            int high = (address >> 8) * 2;
            int low = address & 0xff;
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            // Request layout: command at 1, high and low address at 2-3, length at 4, password at
            // 5-12; SetFeatureReport length 13 covers all of these.
            request[1] = 18;
            request[2] = (byte)high;
            request[3] = (byte)low;
            request[4] = (byte)length;
            for (int i = 0; i <= 7; i++)
            {
                request[5 + i] = password[i];
            }
            if (!this.SetFeatureReport(handle, request, 13))
            {
                CloseHandle(handle);
                return -93;
            }
            // The reply is a status byte followed by the data, so length + 1 bytes are read; a
            // nonzero status returns -83 before anything is copied.
            if (!this.GetFeatureReport(handle, response, length + 1))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -83;
            }
            for (int i = 0; i < length; i++)
            {
                output[i + offset] = response[i + 1];
            }
            return 0;
        }

        /// <summary>
        /// Writes length bytes from data[offset...] to the device at address, using the same header
        /// layout as ReadBlock with command 0x13. The last byte may reach 0x200, a wider limit than
        /// ReadBlock's, which lets WriteKeyPairA and WriteKeyPairB write 8 bytes at 0x1f0 and
        /// 0x1f8.
        /// </summary>
        private int WriteBlock(byte[] data, int address, int length, byte[] password, string path, int offset)
        {
            byte[] request = new byte[0x200];
            byte[] response = new byte[0x200];
            if (length > 0xff)
            {
                return -87;
            }
            if (((address + length) - 1) > 0x200 || address < 0)
            {
                return -81;
            }
            int high = (address >> 8) * 2;
            int low = address & 0xff;
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x13;
            request[2] = (byte)high;
            request[3] = (byte)low;
            request[4] = (byte)length;
            for (int i = 0; i <= 7; i++)
            {
                request[5 + i] = password[i];
            }
            // Data follows the 8 password bytes from index 13; SetFeatureReport length 13 + length
            // covers the command through the last data byte.
            for (int i = 0; i < length; i++)
            {
                request[13 + i] = data[i + offset];
            }
            if (!this.SetFeatureReport(handle, request, 13 + length))
            {
                CloseHandle(handle);
                return -93;
            }
            // The 2-byte reply's first byte is a status; nonzero means the device refused the
            // write, reported as -82.
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// Sends the 8 bytes input[offset..offset+7] with command 8 and writes the 8-byte answer to
        /// the same positions in output, so ReadEncryptedBlocks can reuse one pair of arrays while
        /// advancing offset. The ninth reply byte must be 0x55 or the method returns -20. The 8
        /// bytes are copied before that check, so output changes even on -20.
        /// </summary>
        private int TransformBlock(byte[] input, byte[] output, string path, int offset)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 8;
            for (int i = 2; i <= 9; i++)
            {
                request[i] = input[(i - 2) + offset];
            }
            if (!this.SetFeatureReport(handle, request, 9))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 9))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            for (int i = 0; i < 8; i++)
            {
                output[i + offset] = response[i];
            }
            if (response[8] != 0x55)
            {
                return -20;
            }
            return 0;
        }

        /// <summary>
        /// Sends command 9 with part at index 2 and 8 key bytes from key[offset] at indices 3-10.
        /// The 2-byte reply's first byte must be 0. ReadKeyStatus sends key bytes 8-15 as part 0
        /// and bytes 0-7 as part 1.
        /// </summary>
        private int SetKeyPart(byte[] key, byte part, string path, short offset)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 9;
            request[2] = part;
            for (int i = 0; i < 8; i++)
            {
                request[3 + i] = key[i + offset];
            }
            if (!this.SetFeatureReport(handle, request, 11))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        private int ReadDeviceId(ref int id, string path)
        {
            byte b0 = 0;
            byte b1 = 0;
            byte b2 = 0;
            byte b3 = 0;
            int result = this.ReadIdBytes(ref b0, ref b1, ref b2, ref b3, path);
            // Little-endian: b0 is the least significant byte. Example: bytes 01 02 00 00 give
            // 0x0201 = 513. id is assigned even when the read fails, and then comes from the
            // zero-initialized bytes, so it reads 0 alongside a nonzero result.
            int value = b0 | (b1 << 8);
            value |= (b2 << 0x10);
            value |= (b3 << 0x18);
            id = value;
            return result;
        }

        /// <summary>
        /// Splits id lowest byte first, the order ReadDeviceId reassembles. Example: 0x12345678 is
        /// sent as 78 56 34 12.
        /// </summary>
        private int SetDeviceId(int id, string path)
        {
            byte b0 = (byte)(id & 0xff);
            byte b1 = (byte)((id >> 8) & 0xff);
            byte b2 = (byte)((id >> 0x10) & 0xff);
            byte b3 = (byte)((id >> 0x18) & 0xff);
            return this.WriteIdBytes(b0, b1, b2, b3, path);
        }

        /// <summary>
        /// Same byte split as SetDeviceId, sent with command 4 through WriteIdBytesB.
        /// </summary>
        private int SetDeviceIdB(int id, string path)
        {
            byte b0 = (byte)(id & 0xff);
            byte b1 = (byte)((id >> 8) & 0xff);
            byte b2 = (byte)((id >> 0x10) & 0xff);
            byte b3 = (byte)((id >> 0x18) & 0xff);
            return this.WriteIdBytesB(b0, b1, b2, b3, path);
        }

        /// <summary>
        /// Public entry for ReadShort; the semaphore steps here are the pattern the other public
        /// wrappers repeat.
        /// </summary>
        public int ReadShortSafe(ref short value, string path)
        {
            int result;
            // The named semaphore from entry 0x7c4 (count 1, maximum 1) is created or opened on
            // each call. Because the name is shared, every wrapper in this class and any other
            // holder of the name wait on the same object, and its single count lets one exchange
            // run at a time. The handle belongs to this call only.
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadShort(ref value, path);
            // The count is returned before this call's handle is closed; the named object itself
            // stays alive while other handles to it remain open.
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same semaphore pattern as ReadShortSafe, around the 8-byte read of ReadIntPair.
        /// </summary>
        public int ReadIntPairSafe(ref int first, ref int second, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadIntPair(ref first, ref second, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around ReadDeviceId; id and the result follow that method's
        /// rules.
        /// </summary>
        public int ReadDeviceIdSafe(ref int id, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadDeviceId(ref id, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around the command 3 write of SetDeviceId.
        /// </summary>
        public int SetDeviceIdSafe(int id, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SetDeviceId(id, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Writes data[0..length) to the device from address, in chunks aligned to the chunk size,
        /// through WriteBlock with the parsed 8-byte password. A first, possibly short, chunk
        /// reaches the next boundary, then whole chunks and a remainder follow. If any block write
        /// fails, the semaphore is released and the whole range is rewritten byte by byte by
        /// WriteBytesFallback.
        /// </summary>
        public int WriteEncryptedBlocks(byte[] data, int address, int length, string password1, string password2, string path)
        {
            int result = 0;
            byte[] password = new byte[8];
            int chunk = 0;
            // Checks the last byte address + length - 1 against MaxAddress, so a range that ends
            // exactly at 0x1ef is allowed.
            if ((address + length) - 1 > MaxAddress || address < 0)
            {
                return -81;
            }
            // The chunk size query opens the device outside the semaphore. Its result is checked
            // only after chunk has been adjusted, so on failure the adjusted value is simply
            // discarded.
            result = this.GetDeviceChunkSize(path, ref chunk);
            // A reported chunk under 100 falls back to 16, and 8 more are taken off, so the
            // working chunk is 8 or FeatureReportByteLength - 13. Example: report length 25 gives
            // 20, then 16, then 8; report length 0x100 gives 251, then 243. A chunk above 255
            // makes each WriteBlock return -87, which sends everything to the fallback.
            if (chunk < 100)
            {
                chunk = 0x10;
            }
            chunk -= 8;
            if (result != 0)
            {
                return result;
            }
            this.ParsePassword(password1, password2, password);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            // head is the byte count up to the next multiple of chunk, capped at length. Example
            // with chunk 8, address 5 and length 20: head is 3, so 3 bytes go to 5-7, then 8 bytes
            // each to 8 and 16, then 1 byte to 24. An aligned address gives head = chunk, a full
            // first chunk.
            int misalignment = address % chunk;
            int head = chunk - misalignment;
            if (head > length)
            {
                head = length;
            }
            int index;
            if (head > 0)
            {
                for (index = 0; index < (head / chunk); index++)
                {
                    result = this.WriteBlock(data, address + (index * chunk), chunk, password, path, chunk * index);
                    if (result != 0)
                    {
                        // The release must come before the fallback: WriteBytesFallback calls
                        // WriteByteAt, which waits on this same single-count semaphore and would
                        // otherwise block until the timeout.
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        // The fallback starts again from data[0] at the original address, so bytes
                        // already written are written a second time.
                        return this.WriteBytesFallback(data, address, length, password1, password2, path);
                    }
                }
                if ((head - (chunk * index)) > 0)
                {
                    result = this.WriteBlock(data, address + (index * chunk), head - (index * chunk), password, path, chunk * index);
                    if (result != 0)
                    {
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        return this.WriteBytesFallback(data, address, length, password1, password2, path);
                    }
                }
            }
            // From here length and address describe only the part after head; later data offsets
            // add head back in.
            length -= head;
            address += head;
            if (length > 0)
            {
                for (index = 0; index < (length / chunk); index++)
                {
                    result = this.WriteBlock(data, address + (index * chunk), chunk, password, path, head + (chunk * index));
                    if (result != 0)
                    {
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        // address - head and length + head restore the original range for the
                        // byte-by-byte retry.
                        return this.WriteBytesFallback(data, address - head, length + head, password1, password2, path);
                    }
                }
                if ((length - (chunk * index)) > 0)
                {
                    result = this.WriteBlock(data, address + (index * chunk), length - (index * chunk), password, path, head + (chunk * index));
                    if (result != 0)
                    {
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        return this.WriteBytesFallback(data, address - head, length + head, password1, password2, path);
                    }
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Reads length bytes from address into data[0...] through ReadBlock in sequential chunks.
        /// The chunk comes from the reported feature length, with 16 used below 100, and is not
        /// reduced by 8 or aligned to address. Any failed chunk releases the semaphore and rereads
        /// the whole range byte by byte with ReadBytesFallback, which takes the semaphore itself.
        /// </summary>
        public int WriteEncryptedRange(byte[] data, short address, short length, string password1, string password2, string path)
        {
            int result = 0;
            byte[] password = new byte[8];
            int chunk = 0;
            if (((address + length) - 1) > MaxAddress || address < 0)
            {
                return -81;
            }
            result = this.GetDeviceChunkSize(path, ref chunk);
            if (chunk < 100)
            {
                chunk = 0x10;
            }
            if (result != 0)
            {
                return result;
            }
            this.ParsePassword(password1, password2, password);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            int index;
            // Example with chunk 16 and length 40: 16 bytes from address, 16 from address + 16,
            // then the final 8 from address + 32, into data offsets 0, 16 and 32.
            for (index = 0; index < (length / chunk); index++)
            {
                result = this.ReadBlock(data, address + (index * chunk), chunk, password, path, index * chunk);
                if (result != 0)
                {
                    ReleaseSemaphore(semaphore, 1, 0);
                    CloseHandle(semaphore);
                    return this.ReadBytesFallback(data, address, length, password1, password2, path);
                }
            }
            if ((length - (chunk * index)) > 0)
            {
                result = this.ReadBlock(data, address + (index * chunk), length - (chunk * index), password, path, chunk * index);
                if (result != 0)
                {
                    ReleaseSemaphore(semaphore, 1, 0);
                    CloseHandle(semaphore);
                    return this.ReadBytesFallback(data, address, length, password1, password2, path);
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around ScanDevices; the whole scan, including each write and
        /// read-back, runs under one hold.
        /// </summary>
        public int ScanDevicesSafe(int start, int id, int expected, ref string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ScanDevices(start, id, expected, ref path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around FindDevicePath; FindMatchingDevice calls this once per
        /// device index.
        /// </summary>
        public int FindDeviceSafe(int index, ref string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.FindDevicePath(index, ref path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around the command 4 write of SetDeviceIdB.
        /// </summary>
        public int SetDeviceIdSafeB(int id, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SetDeviceIdB(id, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Left-pads to eight characters with entry 0x2cc, which HexToUInt treats as digit 0, so
        /// padding does not change the parsed bytes. Strings of eight or more characters are
        /// returned unchanged. Example: a 5-character value gains three padding characters in
        /// front.
        /// </summary>
        private string PadHex(string value)
        {
            for (int length = value.Length; length <= 7; length++)
            {
                value = Config.StringTable.Get(0x2cc) + value;
            }
            return value;
        }

        /// <summary>
        /// Turns two hex strings into 8 bytes: each is padded to 8 characters, and its four
        /// character pairs become output[0..3] and output[4..7] in reading order. Only the first 8
        /// characters of a longer string are used. WriteKeyPairA, WriteKeyPairB and WriteSmallPair
        /// also use it to pack data values.
        /// </summary>
        private void ParsePassword(string first, string second, byte[] output)
        {
            first = this.PadHex(first);
            second = this.PadHex(second);
            for (int i = 0; i <= 3; i++)
            {
                output[i] = (byte)this.HexToUInt(first.Substring(i * 2, 2));
            }
            for (int i = 0; i <= 3; i++)
            {
                output[i + 4] = (byte)this.HexToUInt(second.Substring(i * 2, 2));
            }
        }

        /// <summary>
        /// The address is checked before the password is parsed, so an out-of-range request returns
        /// -81 without taking the semaphore. The fallback readers call this once per byte, and each
        /// call takes the semaphore on its own.
        /// </summary>
        public int ReadByteAt(ref byte value, int address, string password1, string password2, string path)
        {
            int result;
            byte[] password = new byte[8];
            if ((address > MaxAddress) || (address < 0))
            {
                return -81;
            }
            this.ParsePassword(password1, password2, password);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadByteCore(ref value, address, password, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Reads one byte with command 0x10, choosing a bank byte by address half. Success requires
        /// 0x53 in reply byte 0, and the value is reply byte 1; any other first byte gives -83.
        /// </summary>
        private int ReadByteCore(ref byte value, int address, byte[] password, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if ((address > MaxAddress) || (address < 0))
            {
                return -81;
            }
            // Bank 0x80 covers addresses 0-0xff; higher addresses use bank 0xa0 and drop 0x100.
            // Example: 0x123 is sent as bank 0xa0 with address byte 0x23.
            byte bank = 0x80;
            if (address > 0xff)
            {
                bank = 0xa0;
                address -= 0x100;
            }
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x10;
            request[2] = bank;
            // The low address byte is sent at both index 3 and index 4.
            request[3] = (byte)address;
            request[4] = (byte)address;
            for (int i = 0; i < 8; i++)
            {
                request[5 + i] = password[i];
            }
            if (!this.SetFeatureReport(handle, request, 13))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0x53)
            {
                return -83;
            }
            value = response[1];
            return 0;
        }

        /// <summary>
        /// Public byte write: checks against MaxAddress, parses the password and holds the
        /// semaphore around WriteByteCore. WriteBytesFallback and WriteTextOneByOne call it once
        /// per byte.
        /// </summary>
        public int WriteByteAt(byte value, int address, string password1, string password2, string path)
        {
            int result;
            byte[] password = new byte[8];
            if ((address > MaxAddress) || (address < 0))
            {
                return -81;
            }
            this.ParsePassword(password1, password2, password);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteByteCore(value, address, password, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Writes one byte with command 0x10+1. Its own range check allows up to 0x1ff, wider than
        /// the MaxAddress check WriteByteAt applies first. Banks are 0x40 for the low half and 0x60
        /// for the high half. Success means reply byte 1 equals 1, unlike the status-byte-0 checks
        /// elsewhere.
        /// </summary>
        private int WriteByteCore(byte value, int address, byte[] password, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if ((address > 0x1ff) || (address < 0))
            {
                return -81;
            }
            byte bank = 0x40;
            if (address > 0xff)
            {
                bank = 0x60;
                address -= 0x100;
            }
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x11;
            request[2] = bank;
            request[3] = (byte)address;
            request[4] = value;
            for (int i = 0; i < 8; i++)
            {
                request[5 + i] = password[i];
            }
            if (!this.SetFeatureReport(handle, request, 13))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[1] != 1)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// Packs value1 and value2 into 8 bytes with ParsePassword and writes them at 0x1f0-0x1f7
        /// in one WriteBlock. That range is above MaxAddress, which the range methods reject, but
        /// it passes WriteBlock's own limit of 0x200.
        /// </summary>
        public int WriteKeyPairA(string password1, string password2, string value1, string value2, string path)
        {
            int result;
            byte[] password = new byte[8];
            byte[] data = new byte[8];
            this.ParsePassword(password1, password2, password);
            this.ParsePassword(value1, value2, data);
            short address = 0x1f0;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteBlock(data, address, 8, password, path, 0);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same as WriteKeyPairA but at 0x1f8-0x1ff; the last byte, 0x1ff, is still within
        /// WriteBlock's limit.
        /// </summary>
        public int WriteKeyPairB(string password1, string password2, string value1, string value2, string path)
        {
            int result;
            byte[] password = new byte[8];
            byte[] data = new byte[8];
            this.ParsePassword(password1, password2, password);
            this.ParsePassword(value1, value2, data);
            short address = 0x1f8;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteBlock(data, address, 8, password, path, 0);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Writes the ANSI bytes of text, without a terminator, from address, using the same
        /// aligned chunking and chunk reduction as WriteEncryptedBlocks. A failure in the first
        /// aligned piece retries the whole text byte by byte with WriteTextOneByOne. Failures in
        /// the later pieces return their status directly, leaving earlier pieces written.
        /// </summary>
        public int WriteBlockSpan(string text, int address, string password1, string password2, string path)
        {
            int status = 0;
            byte[] password = new byte[8];
            int chunk = 0;
            if (address < 0)
            {
                return -81;
            }
            status = this.GetDeviceChunkSize(path, ref chunk);
            if (chunk < 100)
            {
                chunk = 0x10;
            }
            chunk -= 8;
            if (status != 0)
            {
                return status;
            }
            this.ParsePassword(password1, password2, password);
            int length = lstrlenA(text);
            byte[] data = new byte[length];
            RtlMoveMemory(data, text, length);
            int end = address + length;
            // Checked after the password is parsed but before the semaphore is taken. Example:
            // address 0x1e0 with 16 bytes gives 0x1f0, past 0x1ef, and returns -47; a range ending
            // exactly at 0x1ef is allowed.
            if (end > MaxAddress)
            {
                return -47;
            }
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            int misalignment = address % chunk;
            int head = chunk - misalignment;
            if (head > length)
            {
                head = length;
            }
            int index;
            if (head > 0)
            {
                for (index = 0; index < (head / chunk); index++)
                {
                    status = this.WriteBlock(data, address + (index * chunk), chunk, password, path, index * chunk);
                    if (status != 0)
                    {
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        return this.WriteTextOneByOne(text, address, password1, password2, path);
                    }
                }
                if ((head - (chunk * index)) > 0)
                {
                    status = this.WriteBlock(data, address + (index * chunk), head - (index * chunk), password, path, chunk * index);
                    if (status != 0)
                    {
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        return this.WriteTextOneByOne(text, address, password1, password2, path);
                    }
                }
            }
            length -= head;
            address += head;
            if (length > 0)
            {
                for (index = 0; index < (length / chunk); index++)
                {
                    status = this.WriteBlock(data, address + (index * chunk), chunk, password, path, head + (index * chunk));
                    if (status != 0)
                    {
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        return status;
                    }
                }
                if ((length - (chunk * index)) > 0)
                {
                    status = this.WriteBlock(data, address + (index * chunk), length - (index * chunk), password, path, head + (chunk * index));
                    if (status != 0)
                    {
                        ReleaseSemaphore(semaphore, 1, 0);
                        CloseHandle(semaphore);
                        return status;
                    }
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return status;
        }

        /// <summary>
        /// Reads length bytes from address and returns them as text. The chunking matches
        /// WriteEncryptedRange, with no chunk reduction or alignment, and a failed chunk rereads
        /// everything byte by byte through ReadBytesOneByOne. data is allocated before the address
        /// check, so a negative length throws there.
        /// </summary>
        public int ReadBlockSpan(ref string text, int address, int length, string password1, string password2, string path)
        {
            int status = 0;
            byte[] password = new byte[8];
            int chunk = 0;
            byte[] data = new byte[length];
            this.ParsePassword(password1, password2, password);
            if (address < 0)
            {
                return -81;
            }
            status = this.GetDeviceChunkSize(path, ref chunk);
            if (chunk < 100)
            {
                chunk = 0x10;
            }
            if (status != 0)
            {
                return status;
            }
            int end = address + length;
            // The same end check as WriteBlockSpan: address + length above 0x1ef returns -47
            // before the semaphore is taken.
            if (end > MaxAddress)
            {
                return -47;
            }
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            int index;
            for (index = 0; index < (length / chunk); index++)
            {
                status = this.ReadBlock(data, address + (index * chunk), chunk, password, path, index * chunk);
                if (status != 0)
                {
                    ReleaseSemaphore(semaphore, 1, 0);
                    CloseHandle(semaphore);
                    return this.ReadBytesOneByOne(ref text, address, length, password1, password2, path);
                }
            }
            if ((length - (chunk * index)) > 0)
            {
                status = this.ReadBlock(data, address + (index * chunk), length - (chunk * index), password, path, chunk * index);
                if (status != 0)
                {
                    ReleaseSemaphore(semaphore, 1, 0);
                    CloseHandle(semaphore);
                    return this.ReadBytesOneByOne(ref text, address, length, password1, password2, path);
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            // Append(0) adds the character '0', so the builder starts as length '0' characters.
            // Its marshalled buffer is then overwritten with data and read back up to the first
            // NUL, so text stops at the first zero byte read.
            StringBuilder builder = new StringBuilder("", length);
            for (index = 0; index < length; index++)
            {
                builder.Append(0);
            }
            RtlMoveMemory(builder, data, length);
            text = builder.ToString();
            return status;
        }

        /// <summary>
        /// Decodes hex (up to 32 characters) into a 16-byte key and loads it in two parts under one
        /// semaphore hold: bytes 8-15 as part 0, then bytes 0-7 as part 1. The second part is sent
        /// only when the first succeeded, and the first failure code is returned.
        /// </summary>
        public int ReadKeyStatus(string hex, string path)
        {
            int result;
            byte[] key = new byte[0x10];
            this.HexToBytes(hex, ref key);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SetKeyPart(key, 0, path, 8);
            if (result == 0)
            {
                result = this.SetKeyPart(key, 1, path, 0);
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Transforms one 8-byte block on the device at offset 0 through TransformBlock; input and
        /// output each need at least 8 bytes.
        /// </summary>
        public int ReadBlockRaw(byte[] input, byte[] output, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.TransformBlock(input, output, path, 0);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Device-side counterpart of EncryptText, with the same ANSI-plus-NUL sizing, 8-byte
        /// minimum and whole-block rule, each block going through TransformBlock. The loop stops at
        /// the first failure, so later blocks keep their plain bytes; hex is still built from
        /// output and returned alongside the error code.
        /// </summary>
        public int ReadEncryptedBlocks(string text, ref string hex, string path)
        {
            int result = 0;
            int size = lstrlenA(text) + 1;
            int byteCount = size;
            if (size < 8)
            {
                size = 8;
            }
            byte[] source = new byte[size];
            byte[] output = new byte[size];
            RtlMoveMemory(source, text, byteCount);
            source.CopyTo(output, 0);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            for (int offset = 0; offset <= (size - 8); offset += 8)
            {
                result = this.TransformBlock(source, output, path, offset);
                if (result != 0)
                {
                    break;
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            hex = "";
            for (int i = 0; i < size; i++)
            {
                hex = hex + output[i].ToString(Config.StringTable.Get(0x7c0));
            }
            return result;
        }

        /// <summary>
        /// Writes id with command 3, then reads the device's value back into value; the read is
        /// attempted only if the write returned 0. Both steps run under one semaphore hold, so no
        /// other holder can run between them.
        /// </summary>
        public int ReadDeviceSetting(int id, ref int value, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SetDeviceId(id, path);
            if (result == 0)
            {
                result = this.ReadDeviceId(ref value, path);
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// As ReadDeviceSetting, but the write uses command 4 through SetDeviceIdB before the same
        /// read-back.
        /// </summary>
        public int ReadDeviceSettingB(int id, ref int value, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SetDeviceIdB(id, path);
            if (result == 0)
            {
                result = this.ReadDeviceId(ref value, path);
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        public int GetDeviceStatus(string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.GetDeviceStatusCore(path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x20; length 2 sends it with one zero byte after it. A nonzero first reply
        /// byte gives -82.
        /// </summary>
        private int GetDeviceStatusCore(string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x20;
            if (!this.SetFeatureReport(handle, request, 2))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// Same two-part key load as ReadKeyStatus, through SetKeyPartB with command 13.
        /// </summary>
        public int ReadKeyStatusB(string hex, string path)
        {
            int result;
            byte[] key = new byte[0x10];
            this.HexToBytes(hex, ref key);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SetKeyPartB(key, 0, path, 8);
            if (result == 0)
            {
                result = this.SetKeyPartB(key, 1, path, 0);
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// One 8-byte device transform through TransformBlockB (command 12).
        /// </summary>
        public int ReadBlockRawB(byte[] input, byte[] output, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.TransformBlockB(input, output, path, 0);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same as ReadEncryptedBlocks, but each block goes through TransformBlockB with command
        /// 12.
        /// </summary>
        public int ReadEncryptedBlocksB(string text, ref string hex, string path)
        {
            int result = 0;
            int size = lstrlenA(text) + 1;
            int byteCount = size;
            if (size < 8)
            {
                size = 8;
            }
            byte[] source = new byte[size];
            byte[] output = new byte[size];
            RtlMoveMemory(source, text, byteCount);
            source.CopyTo(output, 0);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            for (int offset = 0; offset <= (size - 8); offset += 8)
            {
                result = this.TransformBlockB(source, output, path, offset);
                if (result != 0)
                {
                    break;
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            hex = "";
            for (int i = 0; i < size; i++)
            {
                hex = hex + output[i].ToString(Config.StringTable.Get(0x7c0));
            }
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around ReadShortB (command 5); value is one byte, 0..255.
        /// </summary>
        public int ReadShortChecked(ref short value, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadShortB(ref value, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same exchange and 0x55 check as TransformBlock, with command 12 instead of 8.
        /// </summary>
        private int TransformBlockB(byte[] input, byte[] output, string path, int offset)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 12;
            for (int i = 2; i <= 9; i++)
            {
                request[i] = input[(i - 2) + offset];
            }
            if (!this.SetFeatureReport(handle, request, 9))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 9))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            for (int i = 0; i < 8; i++)
            {
                output[i + offset] = response[i];
            }
            if (response[8] != 0x55)
            {
                return -20;
            }
            return 0;
        }

        /// <summary>
        /// Same layout and status check as SetKeyPart, with command 13 instead of 9.
        /// </summary>
        private int SetKeyPartB(byte[] key, byte part, string path, short offset)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 13;
            request[2] = part;
            for (int i = 0; i < 8; i++)
            {
                request[3 + i] = key[i + offset];
            }
            if (!this.SetFeatureReport(handle, request, 11))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// Same exchange as ReadShort, with command 5 instead of 1.
        /// </summary>
        private int ReadShortB(ref short value, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 5;
            if (!this.SetFeatureReport(handle, request, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            value = response[0];
            return 0;
        }

        /// <summary>
        /// Reads each byte with its own ReadByteAt call, so the password is parsed and the
        /// semaphore taken once per byte; callers must not be holding it. text is left unchanged if
        /// any byte fails. The string conversion matches ReadBlockSpan: '0' prefill, then read back
        /// up to the first NUL.
        /// </summary>
        private int ReadBytesOneByOne(ref string text, int address, int length, string password1, string password2, string path)
        {
            int result = 0;
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result = this.ReadByteAt(ref data[i], address + i, password1, password2, path);
                if (result != 0)
                {
                    return result;
                }
            }
            StringBuilder builder = new StringBuilder("", length);
            for (int i = 0; i < length; i++)
            {
                builder.Append(0);
            }
            RtlMoveMemory(builder, data, length);
            text = builder.ToString();
            return result;
        }

        /// <summary>
        /// Writes the ANSI bytes of text one at a time from address through WriteByteAt. It stops
        /// at the first failure, leaving the bytes before it written.
        /// </summary>
        private int WriteTextOneByOne(string text, int address, string password1, string password2, string path)
        {
            int result = 0;
            int length = lstrlenA(text);
            byte[] data = new byte[length];
            RtlMoveMemory(data, text, length);
            for (int i = 0; i < length; i++)
            {
                result = this.WriteByteAt(data[i], address + i, password1, password2, path);
                if (result != 0)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills data from index 0 regardless of where the failed chunk started, matching callers
        /// whose chunk reads also start at data offset 0.
        /// </summary>
        private int ReadBytesFallback(byte[] data, int address, int length, string password1, string password2, string path)
        {
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                result = this.ReadByteAt(ref data[i], address + i, password1, password2, path);
                if (result != 0)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Rewrites data[0..length) one byte at a time from address; each byte takes the semaphore
        /// separately, and the first failure stops the loop.
        /// </summary>
        private int WriteBytesFallback(byte[] data, int address, int length, string password1, string password2, string path)
        {
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                result = this.WriteByteAt(data[i], address + i, password1, password2, path);
                if (result != 0)
                {
                    return result;
                }
            }
            return result;
        }

        public int SetFlagFeature(bool flag, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SetFlagCore(flag, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x55 with 0 for true and 0xff for false at index 2; length 3 adds one zero
        /// byte. A nonzero first reply byte gives -82.
        /// </summary>
        private int SetFlagCore(bool flag, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x55;
            if (flag)
            {
                request[2] = 0;
            }
            else
            {
                request[2] = 0xff;
            }
            if (!this.SetFeatureReport(handle, request, 3))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        public int GetFeatureStatus(string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.GetFeatureStatusCore(path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x56 with two zero bytes (length 3) and checks the first reply byte as
        /// SetFlagCore does.
        /// </summary>
        private int GetFeatureStatusCore(string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x56;
            if (!this.SetFeatureReport(handle, request, 3))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// Chunk size is the feature report length less 5. Example: a 65-byte feature report gives
        /// 60. The callers then apply their own under-100 fallback.
        /// </summary>
        private int GetChunkSize(IntPtr handle, ref int size)
        {
            IntPtr preparsedData = IntPtr.Zero;
            ShortRecord caps = default(ShortRecord);
            if (!HidD_GetPreparsedData(handle, ref preparsedData))
            {
                return -93;
            }
            if (!(HidP_GetCaps(preparsedData, ref caps) > 0))
            {
                HidD_FreePreparsedData(preparsedData);
                return -93;
            }
            HidD_FreePreparsedData(preparsedData);
            size = caps.FeatureReportByteLength - 5;
            return 0;
        }

        /// <summary>
        /// Opens its own handle just for the capability query and closes it afterwards, separately
        /// from any handle the caller opens later.
        /// </summary>
        private int GetDeviceChunkSize(string path, ref int size)
        {
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            int result = this.GetChunkSize(handle, ref size);
            CloseHandle(handle);
            return result;
        }

        /// <summary>
        /// Request layout for command 50: three 32-byte arrays at 2-33, 34-65 and 66-97, then 80
        /// text bytes at 98-177. Length 178 copies indices 1-178. The first reply byte must be
        /// 0x20, otherwise ErrorInvalidData is returned.
        /// </summary>
        private int WriteKeyTripleCore(byte[] first, byte[] second, byte[] third, byte[] text, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 50;
            for (int i = 0; i < 0x20; i++)
            {
                request[2 + i] = first[i];
                request[(2 + i) + 0x20] = second[i];
                request[(2 + i) + 0x40] = third[i];
            }
            for (int i = 0; i < 80; i++)
            {
                request[(2 + i) + 0x60] = text[i];
            }
            if (!this.SetFeatureReport(handle, request, 178))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            return 0;
        }

        /// <summary>
        /// Sends command 0x37 and reads 0x62 = 98 bytes. Byte 0 must be 0x20 (otherwise
        /// ErrorInvalidParameter), first receives bytes 1-32 and rest receives bytes 33-97, 65
        /// bytes. Nothing is copied unless every check passes.
        /// </summary>
        private int ReadKeyTripleCore(byte[] first, byte[] rest, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            response[0] = 0xfb;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x37;
            if (!this.SetFeatureReport(handle, request, 2))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 0x62))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0x20)
            {
                return ErrorInvalidParameter;
            }
            for (int i = 0; i < 0x20; i++)
            {
                first[i] = response[1 + i];
            }
            for (int i = 0; i < 0x41; i++)
            {
                rest[i] = response[0x21 + i];
            }
            return 0;
        }

        /// <summary>
        /// Sends command 0x53 alone and reads 17 bytes: a status that must be 0x20, then 16 payload
        /// bytes copied into output.
        /// </summary>
        private int ReadKeyBytesCore(byte[] output, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x53;
            if (!this.SetFeatureReport(handle, request, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 0x11))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            for (int i = 0; i < 0x10; i++)
            {
                output[i] = response[1 + i];
            }
            return 0;
        }

        /// <summary>
        /// Sends command 0x33 and reads 0x92 = 146 bytes: a 0x20 status at 0, first from 1-32,
        /// second from 33-64 and 80 text bytes from 65-144.
        /// </summary>
        private int ReadKeyTripleBCore(byte[] first, byte[] second, byte[] text, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x33;
            if (!this.SetFeatureReport(handle, request, 2))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 0x92))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            for (int i = 0; i < 0x20; i++)
            {
                first[i] = response[1 + i];
                second[i] = response[0x21 + i];
            }
            for (int i = 0; i < 80; i++)
            {
                text[i] = response[0x41 + i];
            }
            return 0;
        }

        /// <summary>
        /// Takes exactly 16 bytes from the ANSI form of each string, with no padding step here, and
        /// places them at indices 2-17 and 18-33; length 0x22 covers indices 1-34. Both reply bytes
        /// must be 0x20: byte 0 failing gives ErrorInvalidData, and byte 1 failing gives
        /// ErrorInvalidState.
        /// </summary>
        private int WriteKeyPairDCore(string first, string second, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x36;
            byte[] firstBytes = new byte[0x10];
            RtlMoveMemory(firstBytes, first, 0x10);
            byte[] secondBytes = new byte[0x10];
            RtlMoveMemory(secondBytes, second, 0x10);
            for (int i = 0; i < 0x10; i++)
            {
                request[2 + i] = firstBytes[i];
                request[0x12 + i] = secondBytes[i];
            }
            if (!this.SetFeatureReport(handle, request, 0x22))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            if (response[1] != 0x20)
            {
                return ErrorInvalidState;
            }
            return 0;
        }

        /// <summary>
        /// Sends up to 255 bytes with command 52 and a length byte. The reply carries a 0x20
        /// status, a nonzero flag, then length + 0x61 bytes, so each chunk grows by 97 bytes.
        /// Example: 128 input bytes return 225 (0xe1), the output stride WriteChunks and ReadChunks
        /// use.
        /// </summary>
        private int EncryptChunk(byte[] input, byte[] output, byte length, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 52;
            request[2] = length;
            for (int i = 0; i < length; i++)
            {
                request[3 + i] = input[i];
            }
            // length + 3 copies indices 1 to length + 3: the command, the length byte and the data
            // at 3 onward.
            if (!this.SetFeatureReport(handle, request, length + 1 + 2))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, (length + 0x61) + 3))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            if (response[1] == 0)
            {
                return ErrorBufferTooSmall;
            }
            for (int i = 0; i < (length + 0x61); i++)
            {
                output[i] = response[2 + i];
            }
            return 0;
        }

        /// <summary>
        /// Inverse of EncryptChunk: a 16-byte pin at 2-17, the length at 18 and the data from 19.
        /// The reply gives back length - 0x61 bytes from index 3. Example: 225 input bytes return
        /// 128. The checks run byte 2, then byte 1, then byte 0, and the first to fail decides the
        /// code.
        /// </summary>
        private int DecryptChunk(byte[] input, byte[] output, byte length, string pin, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x35;
            byte[] pinBytes = new byte[0x10];
            RtlMoveMemory(pinBytes, pin, 0x10);
            for (int i = 0; i < 0x10; i++)
            {
                request[2 + i] = pinBytes[i];
            }
            request[0x12] = length;
            for (int i = 0; i < length; i++)
            {
                request[0x13 + i] = input[i];
            }
            if (!this.SetFeatureReport(handle, request, length + 1 + 2 + 0x10))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, (length - 0x61) + 4))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[2] != 0x20)
            {
                return ErrorInvalidState;
            }
            if (response[1] == 0)
            {
                return ErrorBufferTooSmall;
            }
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            for (int i = 0; i < (length - 0x61); i++)
            {
                output[i] = response[3 + i];
            }
            return 0;
        }

        /// <summary>
        /// Sends command 0x51 with a 16-byte pin at 2-17 and 32 input bytes at 18-49; length 50
        /// covers indices 1-50. The 67-byte reply is checked at byte 1, then byte 0, and bytes 2-65
        /// become the 64-byte output.
        /// </summary>
        private int SignCore(byte[] input, byte[] output, string pin, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x51;
            byte[] pinBytes = new byte[0x10];
            RtlMoveMemory(pinBytes, pin, 0x10);
            for (int i = 0; i < 0x10; i++)
            {
                request[2 + i] = pinBytes[i];
            }
            for (int i = 0; i < 0x20; i++)
            {
                request[0x12 + i] = input[i];
            }
            if (!this.SetFeatureReport(handle, request, 50))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 0x43))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[1] != 0x20)
            {
                return ErrorInvalidState;
            }
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            for (int i = 0; i < 0x40; i++)
            {
                output[i] = response[2 + i];
            }
            return 0;
        }

        /// <summary>
        /// Same layout and checks as SignCore, but with command 0x53.
        /// </summary>
        private int SignCoreB(byte[] input, byte[] output, string pin, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x53;
            byte[] pinBytes = new byte[0x10];
            RtlMoveMemory(pinBytes, pin, 0x10);
            for (int i = 0; i < 0x10; i++)
            {
                request[2 + i] = pinBytes[i];
            }
            for (int i = 0; i < 0x20; i++)
            {
                request[0x12 + i] = input[i];
            }
            if (!this.SetFeatureReport(handle, request, 50))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 0x43))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            if (response[1] != 0x20)
            {
                return ErrorInvalidState;
            }
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            for (int i = 0; i < 0x40; i++)
            {
                output[i] = response[2 + i];
            }
            return 0;
        }

        /// <summary>
        /// Sends command 82 with 32 input bytes at 2-33 and a 64-byte signature at 34-97; length
        /// 0x62 covers indices 1-98. verified comes from reply byte 1 and is assigned before the
        /// status check, so it is set even when ErrorInvalidData is returned.
        /// </summary>
        private int VerifyCore(byte[] input, byte[] signature, ref bool verified, string path)
        {
            byte[] request = new byte[0x100];
            byte[] response = new byte[0x100];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 82;
            for (int i = 0; i < 0x20; i++)
            {
                request[2 + i] = input[i];
            }
            for (int i = 0; i < 0x40; i++)
            {
                request[0x22 + i] = signature[i];
            }
            if (!this.SetFeatureReport(handle, request, 0x62))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 3))
            {
                CloseHandle(handle);
                return -94;
            }
            CloseHandle(handle);
            verified = (response[1] != 0);
            if (response[0] != 0x20)
            {
                return ErrorInvalidData;
            }
            return 0;
        }

        private string ToHex(byte[] data, int count)
        {
            return this.ToHex(data, count, 0);
        }

        /// <summary>
        /// Formats count bytes starting at data[offset], each with the format from entry 0x7c0, in
        /// array order.
        /// </summary>
        private string ToHex(byte[] data, int count, int offset)
        {
            string text = "";
            for (int i = 0; i < count; i++)
            {
                text += data[i + offset].ToString(Config.StringTable.Get(0x7c0));
            }
            return text;
        }

        /// <summary>
        /// first holds the 32-byte first field. second and third come from rest[1..32] and
        /// rest[33..64], so rest[0], reply byte 33, appears in no string. The strings are built
        /// even when the read fails, and then come from the zero-filled buffers.
        /// </summary>
        public int ReadKeyTriple(ref string first, ref string second, ref string third, string path)
        {
            int result;
            byte[] firstBytes = new byte[0x20];
            byte[] rest = new byte[0x41];
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadKeyTripleCore(firstBytes, rest, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            first = this.ToHex(firstBytes, 0x20);
            second = "";
            third = "";
            for (int i = 0; i < 0x20; i++)
            {
                second = second + rest[i + 1].ToString(Config.StringTable.Get(0x7c0));
                third = third + rest[(i + 1) + 0x20].ToString(Config.StringTable.Get(0x7c0));
            }
            return result;
        }

        /// <summary>
        /// Each of the three hex strings (up to 64 characters) is decoded into a 32-byte array.
        /// text contributes exactly 80 bytes of its ANSI form, copied with no length check here.
        /// </summary>
        public int WriteKeyTriple(string first, string second, string third, string text, string path)
        {
            int result;
            byte[] firstBytes = new byte[0x20];
            byte[] secondBytes = new byte[0x20];
            byte[] thirdBytes = new byte[0x20];
            byte[] textBytes = new byte[80];
            this.HexToBytes(first, ref firstBytes);
            this.HexToBytes(second, ref secondBytes);
            this.HexToBytes(third, ref thirdBytes);
            RtlMoveMemory(textBytes, text, 80);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteKeyTripleCore(firstBytes, secondBytes, thirdBytes, textBytes, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// The two fields become hex, and the 80 text bytes become a string that ends at its first
        /// NUL.
        /// </summary>
        public int ReadKeyTripleB(ref string first, ref string second, ref string text, string path)
        {
            int result;
            byte[] firstBytes = new byte[0x20];
            byte[] secondBytes = new byte[0x20];
            byte[] textBytes = new byte[80];
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadKeyTripleBCore(firstBytes, secondBytes, textBytes, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            first = this.ToHex(firstBytes, 0x20);
            second = this.ToHex(secondBytes, 0x20);
            StringBuilder builder = new StringBuilder("", 80);
            RtlMoveMemory(builder, textBytes, 80);
            text = builder.ToString();
            return result;
        }

        /// <summary>
        /// Returns the 16 key bytes as hex; the string is built even when the read fails, and then
        /// comes from zeros.
        /// </summary>
        public int ReadKeyBytes(ref string hex, string path)
        {
            int result;
            byte[] data = new byte[0x10];
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadKeyBytesCore(data, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            hex = this.ToHex(data, 0x10);
            return result;
        }

        /// <summary>
        /// Encrypts input[0..length) on the device in 128-byte pieces through EncryptChunk; each
        /// piece's output is 97 bytes longer and lands at a 225-byte stride. Example: length 300
        /// runs 128, 128 and 44, written at 0, 225 and 450, and the last writes 141 bytes, so
        /// output needs 591.
        /// </summary>
        public int WriteChunks(byte[] input, byte[] output, int length, string path)
        {
            int result = 0;
            int inputOffset = 0;
            int outputOffset = 0;
            byte[] chunk = new byte[0xe1];
            byte[] encrypted = new byte[0xe1];
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            while (length > 0)
            {
                int count;
                if (length > 0x80)
                {
                    count = 0x80;
                }
                else
                {
                    count = length;
                }
                for (int i = 0; i < count; i++)
                {
                    chunk[i] = input[inputOffset + i];
                }
                result = this.EncryptChunk(chunk, encrypted, (byte)count, path);
                // The copy runs before result is checked, so a failed piece still writes count +
                // 97 bytes of whatever is in encrypted.
                for (int i = 0; i < count + 0x61; i++)
                {
                    output[outputOffset + i] = encrypted[i];
                }
                if (result != 0)
                {
                    break;
                }
                // Stepping by a full 128 even after a shorter last piece drives length to 0 or
                // below and ends the loop.
                length -= 0x80;
                inputOffset += 0x80;
                outputOffset += 0xe1;
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Reverse of WriteChunks: 225-byte pieces go through DecryptChunk, and count - 97 bytes of
        /// each land in output at a 128-byte stride. Example: 591 bytes run 225, 225 and 141,
        /// giving 128, 128 and 44 bytes.
        /// </summary>
        public int WriteChunksB(byte[] input, byte[] output, int length, string pin, string path)
        {
            int result = 0;
            int inputOffset = 0;
            int outputOffset = 0;
            byte[] chunk = new byte[0xe1];
            byte[] decrypted = new byte[0xe1];
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            while (length > 0)
            {
                int count;
                if (length > 0xe1)
                {
                    count = 0xe1;
                }
                else
                {
                    count = length;
                }
                for (int i = 0; i < count; i++)
                {
                    chunk[i] = input[inputOffset + i];
                }
                result = this.DecryptChunk(chunk, decrypted, (byte)count, pin, path);
                for (int i = 0; i < count - 0x61; i++)
                {
                    output[outputOffset + i] = decrypted[i];
                }
                if (result != 0)
                {
                    break;
                }
                length -= 0xe1;
                inputOffset += 0xe1;
                outputOffset += 0x80;
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Encrypts the ANSI bytes of text plus its NUL through EncryptChunk and returns the result
        /// as hex. total allows 97 extra bytes per 128-byte piece: for 300 bytes, (300/128 + 1)*97
        /// + 300 = 3*97 + 300 = 591, exactly the 225 + 225 + 141 written.
        /// </summary>
        public int ReadChunks(string text, ref string hex, string path)
        {
            int result = 0;
            int inputOffset = 0;
            int outputOffset = 0;
            byte[] chunk = new byte[0xe1];
            byte[] encrypted = new byte[0xe1];
            int remaining = lstrlenA(text) + 1;
            int total = (((remaining / 0x80) + 1) * 0x61) + remaining;
            byte[] output = new byte[total];
            byte[] input = new byte[remaining];
            RtlMoveMemory(input, text, remaining);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            while (remaining > 0)
            {
                int count;
                if (remaining > 0x80)
                {
                    count = 0x80;
                }
                else
                {
                    count = remaining;
                }
                for (int i = 0; i < count; i++)
                {
                    chunk[i] = input[inputOffset + i];
                }
                result = this.EncryptChunk(chunk, encrypted, (byte)count, path);
                for (int i = 0; i < count + 0x61; i++)
                {
                    output[outputOffset + i] = encrypted[i];
                }
                if (result != 0)
                {
                    break;
                }
                remaining -= 0x80;
                inputOffset += 0x80;
                outputOffset += 0xe1;
            }
            hex = this.ToHex(output, total);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Decodes hex into bytes and decrypts it in 225-byte pieces. total removes 97 bytes per
        /// piece: for 591 bytes, 591 - (591/225 + 1)*97 = 591 - 291 = 300. The text is read back up
        /// to its first NUL, so the NUL that ReadChunks encrypted ends the string.
        /// </summary>
        public int ReadChunksB(string hex, ref string text, string pin, string path)
        {
            int result = 0;
            int inputOffset = 0;
            int outputOffset = 0;
            byte[] chunk = new byte[0xe1];
            byte[] decrypted = new byte[0xe1];
            int remaining = lstrlenA(hex) / 2;
            int total = remaining - ((remaining / 0xe1) + 1) * 0x61;
            byte[] input = new byte[remaining];
            byte[] output = new byte[total];
            this.HexToBytes(hex, ref input);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            while (remaining > 0)
            {
                int count;
                if (remaining > 0xe1)
                {
                    count = 0xe1;
                }
                else
                {
                    count = remaining;
                }
                for (int i = 0; i < count; i++)
                {
                    chunk[i] = input[inputOffset + i];
                }
                result = this.DecryptChunk(chunk, decrypted, (byte)count, pin, path);
                for (int i = 0; i < count - 0x61; i++)
                {
                    output[outputOffset + i] = decrypted[i];
                }
                if (result != 0)
                {
                    break;
                }
                remaining -= 0xe1;
                inputOffset += 0xe1;
                outputOffset += 0x80;
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            StringBuilder builder = new StringBuilder("", total);
            RtlMoveMemory(builder, output, total);
            text = builder.ToString();
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around WriteKeyPairDCore; both strings reach the device as
        /// exactly 16 bytes each.
        /// </summary>
        public int WriteKeyPairD(string first, string second, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteKeyPairDCore(first, second, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 7 with 8 bytes at indices 2-9, reads 9 bytes back and checks only the
        /// first, which must be 0.
        /// </summary>
        private int WriteDeviceBlockCore(byte[] data, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 7;
            for (int i = 2; i <= 9; i++)
            {
                request[i] = data[i - 2];
            }
            if (!this.SetFeatureReport(handle, request, 9))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 9))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// Decodes hex (16 characters for all 8 bytes) and writes it with command 7 under the
        /// semaphore.
        /// </summary>
        public int ReadDeviceBlockB(string hex, string path)
        {
            int result;
            byte[] data = new byte[8];
            this.HexToBytes(hex, ref data);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteDeviceBlockCore(data, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 15 and turns the first 8 reply bytes into hex; there is no status byte to
        /// check here.
        /// </summary>
        private int ReadDeviceBytesCore(ref string hex, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 15;
            if (!this.SetFeatureReport(handle, request, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 8))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            hex = "";
            for (int i = 0; i < 8; i++)
            {
                hex = hex + response[i].ToString(Config.StringTable.Get(0x7c0));
            }
            return 0;
        }

        public int ReadDeviceBytesB(ref string hex, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadDeviceBytesCore(ref hex, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Reads fixed positions of hex, which must have at least 16 characters or Substring
        /// throws. Characters 0-1 plus 0x7d0 (2000) give the first field, as ReadDeviceInfo does
        /// for its year. Characters 2-11 give five more one-byte fields, and 12-15 give one 16-bit
        /// number (0-65535). The separators come from the string table.
        /// </summary>
        public string FormatSerialNumber(string hex)
        {
            string text;
            text = (0x7d0 + this.HexToUInt(hex.Substring(0, 2))).ToString() + Config.StringTable.Get(0x7c8);
            text = text + this.HexToUInt(hex.Substring(2, 2)).ToString() + Config.StringTable.Get(0x7cc);
            text = text + this.HexToUInt(hex.Substring(4, 2)).ToString() + Config.StringTable.Get(0x7d0);
            text = text + this.HexToUInt(hex.Substring(6, 2)).ToString() + Config.StringTable.Get(0x7d4);
            text = text + this.HexToUInt(hex.Substring(8, 2)).ToString() + Config.StringTable.Get(0x7d8);
            text = text + this.HexToUInt(hex.Substring(10, 2)).ToString() + Config.StringTable.Get(0x7dc);
            text = text + Config.StringTable.Get(0x7e0) + this.HexToUInt(hex.Substring(12, 4)).ToString();
            return text;
        }

        /// <summary>
        /// Sends command 6 with zero address bytes, a length of at most 8 (larger gives -87), the
        /// password at 5-12 and the data from 13. The first reply byte must be 0.
        /// </summary>
        private int WriteSmallBlock(byte[] data, int address, int length, byte[] password, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (length > 8)
            {
                return -87;
            }
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 6;
            request[2] = 0;
            request[3] = 0;
            request[4] = (byte)length;
            for (int i = 0; i <= 7; i++)
            {
                request[5 + i] = password[i];
            }
            for (int i = 0; i < length; i++)
            {
                request[13 + i] = data[i];
            }
            if (!this.SetFeatureReport(handle, request, 13 + length))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// Packs value1 and value2 into 8 bytes and writes them in one WriteSmallBlock under the
        /// semaphore.
        /// </summary>
        public int WriteSmallPair(string password1, string password2, string value1, string value2, string path)
        {
            int result;
            byte[] password = new byte[8];
            byte[] data = new byte[8];
            this.ParsePassword(password1, password2, password);
            this.ParsePassword(value1, value2, data);
            short address = 0;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteSmallBlock(data, address, 8, password, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x40 with a one-byte length at index 4, the password at 5-12 and the flag
        /// byte at 13; length 14 covers through index 14.
        /// </summary>
        private int WriteSmallFlagCore(byte flag, byte[] password, string path)
        {
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x40;
            request[2] = 0;
            request[3] = 0;
            request[4] = 1;
            for (int i = 0; i <= 7; i++)
            {
                request[5 + i] = password[i];
            }
            request[13] = flag;
            if (!this.SetFeatureReport(handle, request, 14))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            return 0;
        }

        /// <summary>
        /// flag becomes true only when reply byte 1 is 0xe5, the value WriteSmallFlag sends for
        /// true. It stays false after any error, since it is cleared first.
        /// </summary>
        private int ReadSmallFlagCore(ref bool flag, string path)
        {
            flag = false;
            byte[] request = new byte[0x19];
            byte[] response = new byte[0x19];
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            request[1] = 0x41;
            if (!this.SetFeatureReport(handle, request, 1))
            {
                CloseHandle(handle);
                return -93;
            }
            if (!this.GetFeatureReport(handle, response, 2))
            {
                CloseHandle(handle);
                return -93;
            }
            CloseHandle(handle);
            if (response[0] != 0)
            {
                return -82;
            }
            if (response[1] == 0xe5)
            {
                flag = true;
            }
            return 0;
        }

        /// <summary>
        /// true is encoded as 0xe5 and false as 0, the values ReadSmallFlagCore checks for.
        /// </summary>
        public int WriteSmallFlag(bool flag, string password1, string password2, string path)
        {
            int result;
            byte value = 0;
            byte[] password = new byte[8];
            this.ParsePassword(password1, password2, password);
            if (flag)
            {
                value = 0xe5;
            }
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.WriteSmallFlagCore(value, password, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Same semaphore pattern, around ReadSmallFlagCore; flag stays false on every error path.
        /// </summary>
        public int ReadSmallFlagB(ref bool flag, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadSmallFlagCore(ref flag, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sets data[start] through data[end - 1]; an end at or below start changes nothing.
        /// </summary>
        public void FillBytes(byte[] data, int start, byte value, int end)
        {
            for (int i = start; i < end; i++)
            {
                data[i] = value;
            }
        }

        /// <summary>
        /// Shared exchange for the 0x80-and-above commands. A failed send or read whose last error
        /// is 0x79 is tolerated: the send goes on, and the read is repeated for as long as the
        /// failure reports 0x79. Other failures give -93 for the send and -94 for the read. If a
        /// 0x79 was recorded, that value is returned; otherwise the result is the reply's first two
        /// bytes read as a 16-bit number.
        /// </summary>
        private int Transfer(byte[] request, int requestLength, byte[] response, int responseLength, string path)
        {
            int status = 0;
            IntPtr handle = IntPtr.Zero;
            if (this.OpenDevice(ref handle, path) != 0)
            {
                return ErrorDeviceNotFound;
            }
            if (requestLength > 0 && !this.SetFeatureReport(handle, request, requestLength))
            {
                status = GetLastError();
                if (status != 0x79)
                {
                    CloseHandle(handle);
                    return -93;
                }
            }
            while (responseLength > 0 && !this.GetFeatureReport(handle, response, responseLength))
            {
                status = GetLastError();
                if (status != 0x79)
                {
                    CloseHandle(handle);
                    return -94;
                }
            }
            CloseHandle(handle);
            if (status != 0)
            {
                return status;
            }
            // BitConverter follows the machine's byte order; on little-endian machines reply bytes
            // 00 00 give 0 and A6 FF give 0xFFA6 = -90.
            status = BitConverter.ToInt16(response, 0);
            return status;
        }

        /// <summary>
        /// Sends command 0x80 with the chunk length at index 2 and the data from index 3; 2 +
        /// length copies indices 1 through length + 2.
        /// </summary>
        private int WriteLargeChunk(byte[] data, int offset, byte length, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x80;
            request[2] = length;
            Array.Copy(data, offset, request, 3, length);
            return this.Transfer(request, 2 + length, response, 2, path);
        }

        /// <summary>
        /// Starts a transfer with BeginLargeBlock, then sends data in chunks of 0xf8 when flag is
        /// true and 0xfc when it is false, stopping at the first nonzero result. Example: 600 bytes
        /// with flag false go as 252, 252 and 96. A length of 0 sends only the start command.
        /// </summary>
        public int WriteLargeBlock(bool flag, byte[] data, int length, string path)
        {
            int chunkSize;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            if (flag)
            {
                chunkSize = 0xf8;
            }
            else
            {
                chunkSize = 0xfc;
            }
            WaitForSingleObject(semaphore, WaitTimeout);
            int result = this.BeginLargeBlock(flag, path);
            if (result == 0)
            {
                for (int offset = 0; offset < length; offset += chunkSize)
                {
                    int count = length - offset;
                    if (count > chunkSize)
                    {
                        count = chunkSize;
                    }
                    result = this.WriteLargeChunk(data, offset, (byte)count, path);
                    if (result != 0)
                    {
                        break;
                    }
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Reads the whole file and sends it through WriteLargeBlock. An IOException while opening,
        /// including a missing file, returns ErrorOpenFile, and one while reading returns
        /// ErrorReadFile. Other exceptions, such as access denied or a file too large for
        /// Convert.ToInt32, propagate to the caller.
        /// </summary>
        public int WriteFileBlock(bool flag, string fileName, string path)
        {
            FileInfo info = new FileInfo(fileName);
            byte[] buffer;
            BinaryReader reader;
            try
            {
                reader = new BinaryReader(new FileStream(fileName, FileMode.Open));
            }
            catch (IOException)
            {
                return ErrorOpenFile;
            }
            try
            {
                buffer = reader.ReadBytes(Convert.ToInt32(info.Length));
            }
            catch (IOException)
            {
                reader.Close();
                return ErrorReadFile;
            }
            reader.Close();
            int result = this.WriteLargeBlock(flag, buffer, (int)info.Length, path);
            return result;
        }

        /// <summary>
        /// Copies the low count bytes of value's machine-order representation; on little-endian
        /// machines address 0x0123 with count 2 is written as 23 01.
        /// </summary>
        private void WriteIntBytes(byte[] buffer, int offset, int value, int count)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Copy(bytes, 0, buffer, offset, count);
        }

        /// <summary>
        /// Sends command 0x81 with 1 or 0 for flag at index 2. WriteLargeBlock sends this before
        /// its first data chunk.
        /// </summary>
        private int BeginLargeBlock(bool flag, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x81;
            if (flag)
            {
                request[2] = 1;
            }
            else
            {
                request[2] = 0;
            }
            return this.Transfer(request, 2, response, 2, path);
        }

        /// <summary>
        /// Sends command 130 with the ANSI text from index 2; 1 + length copies indices 1 through
        /// text.Length + 2, which is the command, the text and one zero byte after it.
        /// </summary>
        private int SendStringCore(string text, int length, string path)
        {
            byte[] textBytes = Encoding.Default.GetBytes(text);
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 130;
            Array.Copy(textBytes, 0, request, 2, textBytes.Length);
            return this.Transfer(request, 1 + length, response, 2, path);
        }

        /// <summary>
        /// length counts the terminator, so text of up to 24 characters fits the limit of 0x19;
        /// longer text returns ErrorStringTooLong without touching the device.
        /// </summary>
        public int SendStringPacket(string text, string path)
        {
            int result;
            int length = text.Length + 1;
            if (length > 0x19)
            {
                return ErrorStringTooLong;
            }
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SendStringCore(text, length, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x86 with two fields: first from index 2 and second from index 0x12.
        /// Indices 2 through 0x1f are filled with 0xff before the fields are copied over them.
        /// Length 0x21 copies indices 1-33. output is the hex of reply bytes 2-9 and is set even
        /// when the transfer failed.
        /// </summary>
        private int ExecuteByteCommandCore(byte[] first, int firstLength, byte[] second, int secondLength, ref string output, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x86;
            this.FillBytes(request, 2, 0xff, 0x20);
            Array.Copy(first, 0, request, 2, firstLength);
            Array.Copy(second, 0, request, 0x12, secondLength);
            int result = this.Transfer(request, 0x21, response, 10, path);
            output = this.ToHex(response, 8, 2);
            return result;
        }

        /// <summary>
        /// Each string's ANSI bytes must fit in 16 bytes, otherwise ErrorKeyTooLong, a positive
        /// code, is returned before the semaphore is taken.
        /// </summary>
        public int ExecuteByteCommand(string first, string second, ref string output, string path)
        {
            int result;
            byte[] firstBytes = Encoding.Default.GetBytes(first);
            byte[] secondBytes = Encoding.Default.GetBytes(second);
            if ((firstBytes.Length > 0x10) || (secondBytes.Length > 0x10))
            {
                return ErrorKeyTooLong;
            }
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ExecuteByteCommandCore(firstBytes, firstBytes.Length, secondBytes, secondBytes.Length, ref output, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Decodes hex into the request from index 2 (16 characters fill 2-9) and sends command
        /// 0x87; length 0x11 copies indices 1-17.
        /// </summary>
        private int SendPairCore(string hex, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x87;
            this.HexToBytes(hex, ref request, 2);
            return this.Transfer(request, 0x11, response, 2, path);
        }

        /// <summary>
        /// More than 16 hex characters returns ErrorKeyTooLong. FindMatchingDevice uses the result
        /// of this call to decide whether a device matches.
        /// </summary>
        public int SendPairPacket(string hex, string path)
        {
            int result;
            if (hex.Length > 0x10)
            {
                return ErrorKeyTooLong;
            }
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SendPairCore(hex, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x89 with no data through ReadCommand; SendCommand takes the semaphore.
        /// </summary>
        public int ResetDevice(string path)
        {
            return this.ReadCommand(0x89, null, 0, path);
        }

        /// <summary>
        /// Sends command 0x88 with no data; FindMatchingDevice calls this after each pair packet,
        /// whatever its result.
        /// </summary>
        public int ClearDevice(string path)
        {
            return this.ReadCommand(0x88, null, 0, path);
        }

        /// <summary>
        /// Sends command 0x84 with the address in indices 2-3, the length at 4, a zero at 5 and the
        /// data from 6; 5 + length copies indices 1 through the last data byte.
        /// </summary>
        private int WriteDataChunk(byte[] data, int offset, int address, byte length, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x84;
            this.WriteIntBytes(request, 2, address, 2);
            request[4] = length;
            request[5] = 0;
            Array.Copy(data, offset, request, 6, length);
            return this.Transfer(request, 5 + length, response, 2, path);
        }

        /// <summary>
        /// Sends data in 0xf9 = 249-byte chunks, advancing address by 249 each time. Example: 600
        /// bytes go as 249 at address, 249 at address + 249 and 102 at address + 498. Only the low
        /// two bytes of each address are sent, and the first nonzero result stops the loop.
        /// </summary>
        public int WriteDataStream(byte[] data, int address, int length, string path)
        {
            int result = 0;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            for (int offset = 0; offset < length; offset += 0xf9)
            {
                int count = length - offset;
                if (count > 0xf9)
                {
                    count = 0xf9;
                }
                result = this.WriteDataChunk(data, offset, address, (byte)count, path);
                if (result != 0)
                {
                    break;
                }
                address += 0xf9;
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x84+1 with the same address and length header, then reads 2 + length
        /// bytes and copies the data from reply index 2. The copy runs even when the transfer
        /// failed.
        /// </summary>
        private int ReadDataChunk(byte[] data, int offset, int address, byte length, string path)
        {
            int result;
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x85;
            this.WriteIntBytes(request, 2, address, 2);
            request[4] = length;
            request[5] = 0;
            result = this.Transfer(request, 5, response, 2 + length, path);
            Array.Copy(response, 2, data, offset, length);
            return result;
        }

        /// <summary>
        /// Mirror of WriteDataStream, reading 249-byte chunks into data at matching offsets and
        /// addresses.
        /// </summary>
        public int ReadDataStream(byte[] data, int address, int length, string path)
        {
            int result = 0;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            for (int offset = 0; offset < length; offset += 0xf9)
            {
                int count = length - offset;
                if (count > 0xf9)
                {
                    count = 0xf9;
                }
                result = this.ReadDataChunk(data, offset, address, (byte)count, path);
                if (result != 0)
                {
                    break;
                }
                address += 0xf9;
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x8a and reads a full 0xff-byte reply whose byte 2 is a length. A nonzero
        /// length copies that many bytes from index 3. Zero copies a full 0xfb = 251 bytes, which
        /// ReadAllPackets takes to mean more packets follow.
        /// </summary>
        private int ReadPacket(byte[] data, int offset, ref byte lastLength, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x8a;
            int result = this.Transfer(request, 1, response, 0xff, path);
            lastLength = response[2];
            if (lastLength > 0)
            {
                Array.Copy(response, 3, data, offset, lastLength);
            }
            else
            {
                Array.Copy(response, 3, data, offset, 0xfb);
            }
            return result;
        }

        /// <summary>
        /// Keeps reading packets while the length byte is 0, placing each at the next 251-byte
        /// offset. Example: two full packets and then one of length 10 fill data[0..511], so data
        /// must hold at least that. A nonzero result also ends the loop.
        /// </summary>
        public int ReadAllPackets(byte[] data, string path)
        {
            int result = 0;
            byte lastLength = 0;
            int offset = 0;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            while (lastLength == 0)
            {
                result = this.ReadPacket(data, offset, ref lastLength, path);
                offset += 0xfb;
                if (result != 0)
                {
                    break;
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x8b with the length at 2 and the data from 3; 2 + length covers the
        /// command through the last data byte.
        /// </summary>
        private int WritePacket(byte[] data, int offset, byte length, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x8b;
            request[2] = length;
            Array.Copy(data, offset, request, 3, length);
            return this.Transfer(request, 2 + length, response, 2, path);
        }

        /// <summary>
        /// Sends data in 251-byte packets, the same size ReadAllPackets treats as a full packet,
        /// and stops at the first nonzero result.
        /// </summary>
        public int WriteAllPackets(byte[] data, int length, string path)
        {
            int result = 0;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            for (int offset = 0; offset < length; offset += 0xfb)
            {
                int count = length - offset;
                if (count > 0xfb)
                {
                    count = 0xfb;
                }
                result = this.WritePacket(data, offset, (byte)count, path);
                if (result != 0)
                {
                    break;
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Walks device indices from 0, sending hex to each with SendPairPacket and then clearing
        /// the device. It returns 0 at the index-th (zero-based) device that accepted the packet,
        /// with path pointing at it. When devices run out, FindDeviceSafe's error is returned. Each
        /// step takes the semaphore separately.
        /// </summary>
        public int FindMatchingDevice(int index, string hex, ref string path)
        {
            int matched = 0;
            for (int deviceIndex = 0; ; deviceIndex++)
            {
                int result = this.FindDeviceSafe(deviceIndex, ref path);
                if (result != 0)
                {
                    return result;
                }
                result = this.SendPairPacket(hex, path);
                this.ClearDevice(path);
                if (result == 0)
                {
                    if (index == matched)
                    {
                        return 0;
                    }
                    matched++;
                }
            }
        }

        /// <summary>
        /// Same padding as PadHex, returned through padded: entry 0x2cc is added in front until the
        /// string has 8 characters.
        /// </summary>
        private void PadName(string value, ref string padded)
        {
            padded = value;
            for (int length = value.Length; length < 8; length++)
            {
                padded = Config.StringTable.Get(0x2cc) + padded;
            }
        }

        /// <summary>
        /// Sends data in 0xe8 = 232-byte chunks at address + offset, each carrying both padded
        /// names. Example: 500 bytes go as 232, 232 and 36.
        /// </summary>
        public int WriteBlockStream(byte[] data, uint address, uint length, string name1, string name2, string path)
        {
            int result = 0;
            string padded1 = "";
            string padded2 = "";
            this.PadName(name1, ref padded1);
            this.PadName(name2, ref padded2);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            for (uint offset = 0; offset < length; offset += 0xe8)
            {
                uint count = length - offset;
                if (count > 0xe8)
                {
                    count = 0xe8;
                }
                result = this.WriteBlockStreamChunk(data, offset, address + offset, (byte)count, padded1, padded2, path);
                if (result != 0)
                {
                    break;
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Request layout for command 0x8d: the address in indices 2-3, the length at 4, name1 from
        /// 5, name2 from 14 (nine bytes apart) and the data from 0x17 = 23. 22 + length copies
        /// indices 1 through the last data byte.
        /// </summary>
        private int WriteBlockStreamChunk(byte[] data, uint offset, uint address, byte length, string name1, string name2, string path)
        {
            int result;
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x8d;
            ByteSerializer.WriteUInt(request, 2, address, 2);
            request[4] = length;
            ByteSerializer.WriteString(request, 5, name1, ByteSerializer.NoLimit);
            ByteSerializer.WriteString(request, 14, name2, ByteSerializer.NoLimit);
            Array.Copy(data, (long)offset, request, 0x17L, (long)length);
            result = this.Transfer(request, 22 + length, response, 2, path);
            return result;
        }

        /// <summary>
        /// Mirror of WriteBlockStream, reading 232-byte chunks into data at the same offsets and
        /// addresses.
        /// </summary>
        public int ReadBlockStream(byte[] data, uint address, uint length, string name1, string name2, string path)
        {
            int result = 0;
            string padded1 = "";
            string padded2 = "";
            this.PadName(name1, ref padded1);
            this.PadName(name2, ref padded2);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            for (uint offset = 0; offset < length; offset += 0xe8)
            {
                uint count = length - offset;
                if (count > 0xe8)
                {
                    count = 0xe8;
                }
                result = this.ReadBlockStreamChunk(data, offset, address + offset, (byte)count, padded1, padded2, path);
                if (result != 0)
                {
                    break;
                }
            }
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends the same header as WriteBlockStreamChunk with command 0x8e and no data (22 bytes),
        /// then copies length reply bytes from index 2 into data, even when the transfer failed.
        /// </summary>
        private int ReadBlockStreamChunk(byte[] data, uint offset, uint address, byte length, string name1, string name2, string path)
        {
            int result;
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x8e;
            ByteSerializer.WriteUInt(request, 2, address, 2);
            request[4] = length;
            ByteSerializer.WriteString(request, 5, name1, ByteSerializer.NoLimit);
            ByteSerializer.WriteString(request, 14, name2, ByteSerializer.NoLimit);
            result = this.Transfer(request, 22, response, 2 + length, path);
            Array.Copy(response, 2L, data, (long)offset, (long)length);
            return result;
        }

        /// <summary>
        /// Sends the four padded names with the flag byte 0.
        /// </summary>
        public int WriteNamedBlock(string name1, string name2, string name3, string name4, string path)
        {
            return this.WriteNamedBlockCore(false, name1, name2, name3, name4, path);
        }

        /// <summary>
        /// Same as WriteNamedBlock, except the flag byte is 1.
        /// </summary>
        public int WriteNamedBlockSecure(string name1, string name2, string name3, string name4, string path)
        {
            return this.WriteNamedBlockCore(true, name1, name2, name3, name4, path);
        }

        private int WriteNamedBlockCore(bool secure, string name1, string name2, string name3, string name4, string path)
        {
            int result;
            string padded1 = "";
            string padded2 = "";
            string padded3 = "";
            string padded4 = "";
            this.PadName(name1, ref padded1);
            this.PadName(name2, ref padded2);
            this.PadName(name3, ref padded3);
            this.PadName(name4, ref padded4);
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.SendNamedBlock(secure, padded1, padded2, padded3, padded4, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 0x8f with the flag at 2 and the names from 3, 12, 21 and 30, nine bytes
        /// apart; length 0x26 copies indices 1-38.
        /// </summary>
        private int SendNamedBlock(bool secure, string name1, string name2, string name3, string name4, string path)
        {
            int result;
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 0x8f;
            request[2] = 0;
            if (secure)
            {
                request[2] = 1;
            }
            ByteSerializer.WriteString(request, 3, name1, ByteSerializer.NoLimit);
            ByteSerializer.WriteString(request, 12, name2, ByteSerializer.NoLimit);
            ByteSerializer.WriteString(request, 0x15, name3, ByteSerializer.NoLimit);
            ByteSerializer.WriteString(request, 30, name4, ByteSerializer.NoLimit);
            result = this.Transfer(request, 0x26, response, 2, path);
            return result;
        }

        public int ReadDeviceCount(ref int count, string path)
        {
            int result;
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.ReadDeviceCountCore(ref count, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            return result;
        }

        /// <summary>
        /// Sends command 140. count is reply byte 1, assigned even when the transfer failed.
        /// </summary>
        private int ReadDeviceCountCore(ref int count, string path)
        {
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = 140;
            int result = this.Transfer(request, 1, response, 2, path);
            count = response[1];
            // A transfer that went through gives the reply's first word (status, count), else its error.
            if (result != BitConverter.ToInt16(response, 0))
            {
                return result;
            }
            // A zero status byte means success.
            if (response[0] == 0)
            {
                return 0;
            }
            // A nonzero status byte is read as a negative signed byte. Example: 0xEB gives 0xEB -
            // 0x100 = -21.
            return response[0] - 0x100;
        }

        /// <summary>
        /// General exchange for short commands: input goes from index 2 after the command,
        /// inputLength + 1 bytes are sent and outputLength + 2 are read. The output comes from
        /// reply index 2 onward. The semaphore is taken here, so its public callers do not take it
        /// again. output is filled even when the transfer failed.
        /// </summary>
        private int SendCommand(byte command, byte[] input, int inputLength, byte[] output, int outputLength, string path)
        {
            int result;
            byte[] request = new byte[0xff];
            byte[] response = new byte[0xff];
            request[1] = command;
            if (inputLength > 0)
            {
                Array.Copy(input, 0, request, 2, inputLength);
            }
            IntPtr semaphore = CreateSemaphore(0, 1, 1, Config.StringTable.Get(0x7c4));
            WaitForSingleObject(semaphore, WaitTimeout);
            result = this.Transfer(request, inputLength + 1, response, outputLength + 2, path);
            ReleaseSemaphore(semaphore, 1, 0);
            CloseHandle(semaphore);
            if (outputLength > 0)
            {
                Array.Copy(response, 2, output, 0, outputLength);
            }
            return result;
        }

        /// <summary>
        /// SendCommand with no request data; output may be null when outputLength is 0.
        /// </summary>
        private int ReadCommand(byte command, byte[] output, int outputLength, string path)
        {
            return this.SendCommand(command, null, 0, output, outputLength, path);
        }

        /// <summary>
        /// Asks for 6 bytes with command 0x71 and uses the first three. Example: data[0] = 25 gives
        /// year 2025.
        /// </summary>
        public int ReadDeviceInfo(ref int year, ref byte month, ref byte day, string path)
        {
            int result;
            byte[] data = new byte[6];
            result = this.ReadCommand(0x71, data, 6, path);
            year = (0x7d0 + data[0]);
            month = data[1];
            day = data[2];
            return result;
        }

        /// <summary>
        /// Two bytes from command 0x73, decoded in ByteSerializer.ReadUShort's byte order.
        /// </summary>
        public int ReadVendorId(ref ushort value, string path)
        {
            byte[] data = new byte[2];
            int result = this.ReadCommand(0x73, data, 2, path);
            ByteSerializer.ReadUShort(ref value, data, 0);
            return result;
        }

        /// <summary>
        /// Two bytes from command 0x74, decoded the same way as ReadVendorId.
        /// </summary>
        public int ReadProductId(ref ushort value, string path)
        {
            byte[] data = new byte[2];
            int result = this.ReadCommand(0x74, data, 2, path);
            ByteSerializer.ReadUShort(ref value, data, 0);
            return result;
        }

        /// <summary>
        /// Sends the ANSI bytes of text with command 0x7b, counted by text.Length, and decodes the
        /// 4 reply bytes with ByteSerializer.ReadInt.
        /// </summary>
        public int ReadSerialNumber(ref int value, string text, string path)
        {
            byte[] data = new byte[4];
            int result = this.SendCommand(0x7b, Encoding.Default.GetBytes(text), text.Length, data, 4, path);
            ByteSerializer.ReadInt(ref value, data, 0);
            return result;
        }

        /// <summary>
        /// Request layout: the flag at index 0, then the text from 1. SendCommand puts the command
        /// in front, and 1 + text.Length + 1 covers the flag, the text and one zero byte. Text of
        /// up to 198 characters fits. After a successful transfer the reply's data byte is
        /// returned, so a device answer appears as a value from 0 to 255.
        /// </summary>
        public int WriteStatusFlag(bool flag, string text, string path)
        {
            byte[] request = new byte[0xc9];
            byte[] response = new byte[1];
            request[0] = 0;
            if (flag)
            {
                request[0] = 1;
            }
            if ((text.Length + 1) >= 200)
            {
                return ErrorTextTooLong;
            }
            ByteSerializer.WriteString(request, 1, text, ByteSerializer.NoLimit);
            int result = this.SendCommand(0x7a, request, 1 + text.Length + 1, response, 1, path);
            if (result != 0)
            {
                return result;
            }
            return response[0];
        }

        /// <summary>
        /// Sends command 0x75 with no data or reply payload.
        /// </summary>
        public int ResetStatus(string path)
        {
            return this.ReadCommand(0x75, null, 0, path);
        }

        /// <summary>
        /// Sends the ANSI text with command 0x79, counted by text.Length, with no reply payload.
        /// </summary>
        public int WriteStatusText(string text, string path)
        {
            return this.SendCommand(0x79, Encoding.Default.GetBytes(text), text.Length, null, 0, path);
        }

        /// <summary>
        /// Builds a 16-byte key: all 0xff, then overwritten from the start by up to 16 ANSI bytes
        /// of password. Example: "abc" gives its 3 bytes followed by 13 bytes of 0xff.
        /// </summary>
        private void BuildTeaKey(byte[] key, string password)
        {
            for (int i = 0; i < 0x10; i++)
            {
                key[i] = 0xff;
            }
            if (password.Length > 0x10)
            {
                RtlMoveMemory(key, password, 0x10);
            }
            else
            {
                RtlMoveMemory(key, password, password.Length);
            }
        }

        /// <summary>
        /// The same TEA-style rounds and little-endian packing as EncryptBlock, but with the 16 key
        /// bytes taken directly instead of parsed from hex.
        /// </summary>
        private void EncryptWithKey(byte[] input, byte[] output, byte[] key)
        {
            uint[] keyBytes = new uint[0x10];
            uint delta = 0x9E3779B9;
            uint sum = 0;
            for (int i = 0; i < 0x10; i++)
            {
                keyBytes[i] = key[i];
            }
            uint k0 = 0;
            uint k1 = 0;
            uint k2 = 0;
            uint k3 = 0;
            for (int i = 0; i <= 3; i++)
            {
                k0 |= keyBytes[i] << (i * 8);
                k1 |= keyBytes[i + 4] << (i * 8);
                k2 |= keyBytes[i + 8] << (i * 8);
                k3 |= keyBytes[i + 12] << (i * 8);
            }
            uint v0 = 0;
            uint v1 = 0;
            for (int i = 0; i <= 3; i++)
            {
                uint value = input[i];
                v0 |= value << (i * 8);
                value = input[i + 4];
                v1 |= value << (i * 8);
            }
            for (int round = 0x20; round > 0; round--)
            {
                sum += delta;
                v0 += ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
                v1 += ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3);
            }
            for (int i = 0; i <= 3; i++)
            {
                output[i] = Convert.ToByte((v0 >> (i * 8)) & 0xff);
                output[i + 4] = Convert.ToByte((v1 >> (i * 8)) & 0xff);
            }
        }

        /// <summary>
        /// Encrypts data in place, so the caller's 8-byte array holds ciphertext afterwards, then
        /// sends those 8 bytes with command.
        /// </summary>
        private int SendEncryptedCommand(byte command, byte[] data, string password, string path)
        {
            byte[] key = new byte[0x10];
            this.BuildTeaKey(key, password);
            this.EncryptWithKey(data, data, key);
            return this.SendCommand(command, data, 8, null, 0, path);
        }

        /// <summary>
        /// Layout: value in bytes 0-1, start year, month and day in bytes 2-4, end year, month and
        /// day in bytes 5-7. Years above 2000 are reduced by 2000 to fit a byte, so 2025 becomes
        /// 25. A year of 2000 or less is not reduced, and the byte cast keeps its low 8 bits, so
        /// 2000 becomes 208.
        /// </summary>
        private void BuildHeader(int startYear, byte startMonth, byte startDay, int endYear, byte endMonth, byte endDay, ushort value, byte[] output)
        {
            if (startYear > 0x7d0)
            {
                startYear -= 0x7d0;
            }
            if (endYear > 0x7d0)
            {
                endYear -= 0x7d0;
            }
            ByteSerializer.WriteUShort(output, 0, value, 2);
            output[2] = (byte)startYear;
            output[3] = startMonth;
            output[4] = startDay;
            output[5] = (byte)endYear;
            output[6] = endMonth;
            output[7] = endDay;
        }

        /// <summary>
        /// Builds the date header and sends it encrypted with command 120.
        /// </summary>
        public int SendHeaderCommand(ushort startYear, byte startMonth, byte startDay, ushort endYear, byte endMonth, byte endDay, ushort value, string password, string path)
        {
            byte[] header = new byte[8];
            this.BuildHeader(startYear, startMonth, startDay, endYear, endMonth, endDay, value, header);
            return this.SendEncryptedCommand(120, header, password, path);
        }

        /// <summary>
        /// second is written with WriteUShort and then its two bytes are swapped, giving the
        /// opposite order to first, which follows at bytes 3-4 unswapped. Byte 2 is 0, which sets
        /// this header apart from BuildFlagHeader's 1, and bytes 5-7 stay zero.
        /// </summary>
        private void BuildWordHeader(ushort first, ushort second, byte[] output)
        {
            ByteSerializer.WriteUShort(output, 0, second, 2);
            byte swap = output[0];
            output[0] = output[1];
            output[1] = swap;
            output[2] = 0;
            ByteSerializer.WriteUShort(output, 3, first, 2);
        }

        /// <summary>
        /// Builds the word header and sends it encrypted with command 0x76.
        /// </summary>
        public int SendWordCommand(ushort first, ushort second, string password, string path)
        {
            byte[] header = new byte[8];
            this.BuildWordHeader(first, second, header);
            return this.SendEncryptedCommand(0x76, header, password, path);
        }

        /// <summary>
        /// Builds the flag header and sends it encrypted with command 0x77.
        /// </summary>
        public int SendFlagCommand(bool flag, byte value, ushort word, string password, string path)
        {
            byte[] header = new byte[8];
            this.BuildFlagHeader(flag, value, word, header);
            return this.SendEncryptedCommand(0x77, header, password, path);
        }

        /// <summary>
        /// Two reply bytes from command 0x7c, returned in order.
        /// </summary>
        public int ReadBytePair(ref byte first, ref byte second, string path)
        {
            byte[] data = new byte[2];
            int result = this.ReadCommand(0x7c, data, 2, path);
            first = data[0];
            second = data[1];
            return result;
        }

        /// <summary>
        /// Runs the same key build and in-place encryption as SendEncryptedCommand, but returns the
        /// 8 ciphertext bytes as hex instead of sending them.
        /// </summary>
        private void EncryptHeader(byte[] data, string password, ref string hex)
        {
            byte[] key = new byte[0x10];
            this.BuildTeaKey(key, password);
            this.EncryptWithKey(data, data, key);
            hex = this.ToHex(data, 8);
        }

        /// <summary>
        /// word goes into bytes 0-1 with the same swap as BuildWordHeader, byte 2 is 1, byte 3 is
        /// value and byte 4 is 1 for true or 0 for false. Bytes 5-7 stay zero.
        /// </summary>
        private void BuildFlagHeader(bool flag, byte value, ushort word, byte[] output)
        {
            ByteSerializer.WriteUShort(output, 0, word, 2);
            byte swap = output[0];
            output[0] = output[1];
            output[1] = swap;
            output[2] = 1;
            output[3] = value;
            output[4] = 0;
            if (flag)
            {
                output[4] = 1;
            }
        }

        /// <summary>
        /// Produces, as hex, the same 8 bytes SendFlagCommand would send for the same arguments and
        /// password.
        /// </summary>
        public void ReadFlagCommand(bool flag, byte value, ushort word, string password, ref string hex)
        {
            byte[] header = new byte[8];
            this.BuildFlagHeader(flag, value, word, header);
            this.EncryptHeader(header, password, ref hex);
        }

        /// <summary>
        /// Produces, as hex, the bytes SendWordCommand would send for the same arguments.
        /// </summary>
        public void ReadWordCommand(ushort first, ushort second, string password, ref string hex)
        {
            byte[] header = new byte[8];
            this.BuildWordHeader(first, second, header);
            this.EncryptHeader(header, password, ref hex);
        }

        /// <summary>
        /// Produces, as hex, the bytes SendHeaderCommand would send for the same dates, value and
        /// password.
        /// </summary>
        public void ReadHeaderCommand(ushort startYear, byte startMonth, byte startDay, ushort endYear, byte endMonth, byte endDay, ushort value, string password, ref string hex)
        {
            byte[] header = new byte[8];
            this.BuildHeader(startYear, startMonth, startDay, endYear, endMonth, endDay, value, header);
            this.EncryptHeader(header, password, ref hex);
        }

        /// <summary>
        /// Sends 8 bytes decoded from hex with command + 0x76, which wraps within a byte: 0, 1 and
        /// 2 give 0x76, 0x77 and 0x78, the word, flag and header opcodes. So the hex from
        /// ReadWordCommand sent with command 0 repeats what SendWordCommand would send.
        /// </summary>
        public int SendByteCommand(byte command, string hex, string path)
        {
            byte[] data = new byte[8];
            this.HexToBytes(hex, ref data);
            command += 0x76;
            return this.SendCommand(command, data, 8, null, 0, path);
        }

        /// <summary>
        /// Nothing to set up: the class has no instance fields, and each method works from its
        /// arguments, constants and the named semaphore.
        /// </summary>
        public HidDevice()
        {
        }

        /// <summary>
        /// Runs once, before the class is first used, and validates the license of a type resolved
        /// through Runtime2.TypeHandles. If LicenseManager.Validate throws, the failure surfaces as
        /// a TypeInitializationException at the first use of the class.
        /// </summary>
        static HidDevice()
        {
            LicenseManager.Validate(Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(33554467)));
        }
    }
}
