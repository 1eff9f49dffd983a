using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Licensing;
using Microsoft.Win32;

namespace App.Licensing
{
	internal partial class TrialLicenseProvider : LicenseProvider
	{
		private int NextInt(int minValue, int maxValue)
		{
			if (minValue > maxValue)
			{
				throw new Exception(Config.StringTable.Get(4924));
			}
			uint t = rngState1 ^ (rngState1 << 11);
			rngState1 = rngState2;
			rngState2 = rngState3;
			rngState3 = rngState4;
			int range = maxValue - minValue;
			if (range < 0)
			{
				return minValue + (int)(2.3283064365386963E-10 * (double)(rngState4 = rngState4 ^ (rngState4 >> 19) ^ (t ^ (t >> 8))) * (double)((long)maxValue - (long)minValue));
			}
			return minValue + (int)(4.656612873077393E-10 * (double)(0x7FFFFFFFu & (rngState4 = rngState4 ^ (rngState4 >> 19) ^ (t ^ (t >> 8)))) * (double)range);
		}
		internal double NextDouble()
		{
			uint t = rngState1 ^ (rngState1 << 11);
			rngState1 = rngState2;
			rngState2 = rngState3;
			rngState3 = rngState4;
			return 4.656612873077393E-10 * (double)(0x7FFFFFFFu & (rngState4 = rngState4 ^ (rngState4 >> 19) ^ (t ^ (t >> 8))));
		}
		internal void FillRandomBytes(byte[] buffer)
		{
			uint s1 = rngState1;
			uint s2 = rngState2;
			uint s3 = rngState3;
			uint s4 = rngState4;
			int index = 0;
			uint t;
			for (int limit = buffer.Length - 3; index < limit; s1 = s2, s2 = s3, s3 = s4, s4 = s4 ^ (s4 >> 19) ^ (t ^ (t >> 8)), buffer[index++] = (byte)s4, buffer[index++] = (byte)(s4 >> 8), buffer[index++] = (byte)(s4 >> 16), buffer[index++] = (byte)(s4 >> 24))
			{
				t = s1 ^ (s1 << 11);
			}
			if (index < buffer.Length)
			{
				t = s1 ^ (s1 << 11);
				s1 = s2;
				s2 = s3;
				s3 = s4;
				s4 = s4 ^ (s4 >> 19) ^ (t ^ (t >> 8));
				buffer[index++] = (byte)s4;
				if (index < buffer.Length)
				{
					buffer[index++] = (byte)(s4 >> 8);
					if (index < buffer.Length)
					{
						buffer[index++] = (byte)(s4 >> 16);
						if (index < buffer.Length)
						{
							buffer[index] = (byte)(s4 >> 24);
						}
					}
				}
			}
			rngState1 = s1;
			rngState2 = s2;
			rngState3 = s3;
			rngState4 = s4;
		}
		internal uint NextUInt()
		{
			uint t = rngState1 ^ (rngState1 << 11);
			rngState1 = rngState2;
			rngState2 = rngState3;
			rngState3 = rngState4;
			return rngState4 = rngState4 ^ (rngState4 >> 19) ^ (t ^ (t >> 8));
		}
		internal int NextPositiveInt()
		{
			uint t = rngState1 ^ (rngState1 << 11);
			rngState1 = rngState2;
			rngState2 = rngState3;
			rngState3 = rngState4;
			return 0x7FFFFFFF & (int)(rngState4 = rngState4 ^ (rngState4 >> 19) ^ (t ^ (t >> 8)));
		}
		internal bool NextBit()
		{
			if (bitMask == 1)
			{
				uint t = rngState1 ^ (rngState1 << 11);
				rngState1 = rngState2;
				rngState2 = rngState3;
				rngState3 = rngState4;
				bitBuffer = rngState4 = rngState4 ^ (rngState4 >> 19) ^ (t ^ (t >> 8));
				bitMask = 2147483648u;
				return (bitBuffer & bitMask) == 0;
			}
			return (bitBuffer & (bitMask >>= 1)) == 0;
		}
		private static void CheckSystemClock(object sender, System.Timers.ElapsedEventArgs args)
		{
			if (Math.Abs(DateTime.Now.ToFileTimeUtc() - lastCheckTime.ToFileTimeUtc()) < 10000000)
			{
				TerminateProcess(GetCurrentProcess(), 1);
			}
			lastCheckTime = DateTime.Now;
		}
		private static bool SubArrayEquals(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
		{
			if (firstOffset + count > first.Length || secondOffset + count > second.Length)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
				{
					return false;
				}
			}
			return true;
		}
		private static void HandleHardFailure(LicenseRequest request)
		{
			if (request.ShowHardFailureMessage)
			{
				string message = request.HardFailureMessage;
				if (request.TerminateOnFailure)
				{
					if (AllowTimerPolling)
					{
						ExitWatchdog.Timer = new Timer(new ExitWatchdog().OnTick, null, timerDueTime, 30000);
					}
					try
					{
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					}
					catch
					{
					}
				}
				ShowMessage(message);
			}
			if (!request.TerminateOnFailure)
			{
				return;
			}
			try
			{
				TerminateProcess(GetCurrentProcess(), 1);
			}
			catch
			{
			}
		}
		private static void HandleSoftFailure(LicenseRequest request)
		{
			if (request.ShowSoftFailureMessage)
			{
				string message = request.SoftFailureMessage;
				if (request.TerminateOnFailure)
				{
					if (AllowTimerPolling)
					{
						ExitWatchdog.Timer = new Timer(new ExitWatchdog().OnTick, null, timerDueTime, 30000);
					}
					try
					{
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					}
					catch
					{
					}
				}
				ShowMessage(message);
			}
			if (!request.TerminateOnFailure)
			{
				return;
			}
			try
			{
				TerminateProcess(GetCurrentProcess(), 1);
			}
			catch
			{
			}
		}
		internal static bool TryValidateLicense(byte[] key, byte[] iv, byte[] payload, LicenseRequest connection, LicenseRequest request, ref LicenseCheckResult state, bool silent)
		{
			try
			{
				RandomNumberGenerator random = RandomNumberGenerator.Create();
				byte[] nonce = new byte[8];
				random.GetBytes(nonce);
				ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
				byte[] productCode = Encoding.Unicode.GetBytes(BuildKeyFromSlot3(true, true, true, true, true, true, true));
				string code = GetProductCode();
				if (code != null && code.Length > 0 && code != Config.StringTable.Get(4928))
				{
					productCode = Encoding.Unicode.GetBytes(code);
				}
				byte[] lengthBytes = BitConverter.GetBytes(payload.Length);
				byte[] message = new byte[14 + productCode.Length + payload.Length];
				message[0] = 0;
				Array.Copy(nonce, 0, message, 1, 8);
				message[9] = Convert.ToByte(productCode.Length);
				Array.Copy(lengthBytes, 0, message, 10, 4);
				Array.Copy(productCode, 0, message, 14, productCode.Length);
				Array.Copy(payload, 0, message, 14 + productCode.Length, payload.Length);
				LicenseServerClient client = new LicenseServerClient(connection.ServerUrl);
				byte[] response = client.Exchange(message);
				if (response != null && response.Length > 0 && response[0] == 1)
				{
					state = LicenseCheckResult.Rejected;
					if (!silent)
					{
						HandleSoftFailure(request);
					}
					return false;
				}
				if (response == null || response.Length == 0)
				{
					state = LicenseCheckResult.Invalid;
					if (!silent)
					{
						HandleHardFailure(request);
					}
					return false;
				}
				byte[] decrypted = new byte[0];
				SymmetricAlgorithm symmetricAlgorithm = Config.StringTable.CreateCipher();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(response, 0, response.Length);
				cryptoStream.FlushFinalBlock();
				decrypted = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				if (request.VerifySignature(decrypted))
				{
					MemoryStream memoryStream2 = new MemoryStream(decrypted);
					BinaryReader binaryReader = new BinaryReader(memoryStream2);
					memoryStream2.Position = 0L;
					byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] body = binaryReader.ReadBytes((int)(memoryStream2.Length - 4 - signature.Length));
					binaryReader.Close();
					if (body.Length > 0 && body[0] == 0)
					{
						if (SubArrayEquals(nonce, body, 0, 1, 8))
						{
							byte[] guidBytes = new byte[16];
							Array.Copy(body, 9, guidBytes, 0, 16);
							Guid guid = new Guid(guidBytes);
							int sessionValue = BitConverter.ToInt32(body, 25);
							int renewSeconds = BitConverter.ToInt32(body, 29);
							if (ActiveLicenseSession.Current != null)
							{
								ActiveLicenseSession.Current.Stop();
							}
							ActiveLicenseSession.Current = new ActiveLicenseSession(nonceValue, productCode, guid, sessionValue, connection.ServerUrl, renewSeconds, request);
							ActiveLicenseSession.Current.RenewTimer = new Timer(ActiveLicenseSession.Current.OnRenew, null, renewSeconds * 1000, renewSeconds * 1000);
							return true;
						}
						state = LicenseCheckResult.Invalid;
						if (!silent)
						{
							HandleHardFailure(request);
						}
						return false;
					}
					state = LicenseCheckResult.Rejected;
					if (!silent)
					{
						HandleSoftFailure(request);
					}
					return false;
				}
				state = LicenseCheckResult.Invalid;
				if (!silent)
				{
					HandleHardFailure(request);
				}
				return false;
			}
			catch (Exception)
			{
				state = LicenseCheckResult.Invalid;
				if (!silent)
				{
					HandleHardFailure(request);
				}
				return false;
			}
		}
		private static void OnProcessExit(object sender, EventArgs args)
		{
			try
			{
				ServiceLicenseSession.ReleaseAll(true);
			}
			catch
			{
			}
		}
		internal static bool TryValidateWithService(byte[] key, byte[] iv, LicenseRequest connection, LicenseRequest request, ref LicenseCheckResult state, bool silent, bool replaceSessions, out string sessionId, SecurityMode securityMode, NetworkCredential credential)
		{
			sessionId = "";
			try
			{
				if (!exitHandlerRegistered)
				{
					exitHandlerRegistered = true;
					AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
				}
				RandomNumberGenerator random = RandomNumberGenerator.Create();
				byte[] nonce = new byte[8];
				random.GetBytes(nonce);
				ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
				byte[] productCode = Encoding.Unicode.GetBytes(BuildKeyFromSlot3(true, true, true, true, true, true, true));
				string code = GetProductCode();
				if (code != null && code.Length > 0 && code != Config.StringTable.Get(4928))
				{
					productCode = Encoding.Unicode.GetBytes(code);
				}
				byte[] machineName = Encoding.Unicode.GetBytes(Environment.MachineName);
				byte[] message = new byte[11 + productCode.Length + machineName.Length];
				message[0] = 0;
				Array.Copy(nonce, 0, message, 1, 8);
				message[9] = Convert.ToByte(productCode.Length);
				Array.Copy(productCode, 0, message, 10, productCode.Length);
				message[10 + productCode.Length] = Convert.ToByte(machineName.Length);
				Array.Copy(machineName, 0, message, 11 + productCode.Length, machineName.Length);
				System.ServiceModel.EndpointAddress remoteAddress = new System.ServiceModel.EndpointAddress(new Uri(connection.ServiceUrl));
				System.ServiceModel.NetTcpBinding netTcpBinding = new System.ServiceModel.NetTcpBinding(securityMode);
				netTcpBinding.MaxConnections = 4500;
				ChannelFactory<IRemoteTransform> channelFactory = new ChannelFactory<IRemoteTransform>(netTcpBinding, remoteAddress);
				if (credential != null)
				{
					channelFactory.Credentials.Windows.ClientCredential = credential;
				}
				IRemoteTransform channel = channelFactory.CreateChannel();
				byte[] response = channel.Transform(message);
				if (response != null && response.Length > 0 && response[0] == 1)
				{
					state = LicenseCheckResult.Rejected;
					if (!silent)
					{
						HandleSoftFailure(request);
					}
					return false;
				}
				if (response == null || response.Length == 0)
				{
					state = LicenseCheckResult.Invalid;
					if (!silent)
					{
						HandleHardFailure(request);
					}
					return false;
				}
				byte[] data = response;
				if (LicenseRequest.ValidateLicenseData(data))
				{
					MemoryStream memoryStream = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] body = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - signature.Length));
					binaryReader.Close();
					if (body.Length > 0 && body[0] == 0)
					{
						if (SubArrayEquals(nonce, body, 0, 1, 8))
						{
							byte[] guidBytes = new byte[16];
							Array.Copy(body, 9, guidBytes, 0, 16);
							Guid guid = new Guid(guidBytes);
							int sessionValue = BitConverter.ToInt32(body, 25);
							int renewSeconds = BitConverter.ToInt32(body, 29);
							if (replaceSessions)
							{
								ServiceLicenseSession.CloseAll();
							}
							ServiceLicenseSession session = new ServiceLicenseSession(nonceValue, productCode, guid, sessionValue, connection.ServiceUrl, renewSeconds, request, channel, channelFactory);
							session.EndpointUrl = connection.ServiceUrl;
							session.Binding = new System.ServiceModel.NetTcpBinding(securityMode);
							session.Binding.MaxConnections = 4500;
							session.Credential = credential;
							ServiceLicenseSession.Register(session.SessionId, session);
							session.RenewTimer = new Timer(session.OnRenew, null, renewSeconds * 1000, renewSeconds * 1000);
							sessionId = session.SessionId;
							return true;
						}
						state = LicenseCheckResult.Invalid;
						if (!silent)
						{
							HandleHardFailure(request);
						}
						return false;
					}
					state = LicenseCheckResult.Rejected;
					if (!silent)
					{
						HandleSoftFailure(request);
					}
					return false;
				}
				state = LicenseCheckResult.Invalid;
				if (!silent)
				{
					HandleHardFailure(request);
				}
				return false;
			}
			catch (Exception)
			{
				state = LicenseCheckResult.Invalid;
				if (!silent)
				{
					HandleHardFailure(request);
				}
				return false;
			}
		}
		private static void OnBackgroundWork(object sender, DoWorkEventArgs args)
		{
			InitializeLicense(true);
		}
		internal static void InitializeLicense(bool force)
		{
			if (initialized && !force)
			{
				return;
			}
			initialized = true;
			string folderName = "";
			bool loaded = false;
			LicenseData data = null;
			try
			{
				folderName = GetStateFolderName(false);
				ReadRegistryValue(ref data, null, folderName);
				ReadAssemblyDirectoryState(ref data, typeof(TrialLicenseProvider), folderName);
				ReadCommonAppDataFile(ref data, null, folderName);
				if (!force && data != null && data.MachineKeys != null && data.MachineKeys.Length > 0)
				{
					string[] parts = data.MachineKeys.Split(new char[1] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
					cachedKeySlot1 = parts[0].Trim();
					cachedKeySlot2 = parts[1].Trim();
					cachedKeySlot3 = parts[2].Trim();
					licenseHolder = Encoding.Unicode.GetString(Convert.FromBase64String(data.Owner));
					loaded = true;
				}
			}
			catch
			{
			}
			if (GetIntegrityCode() == 1718264361)
			{
				loaded = false;
			}
			if (!loaded)
			{
				cachedKeySlot1 = BuildKeyFromSlot1(true, true, true, true, true, true, false);
				cachedKeySlot2 = BuildKeyFromSlot2(true, true, true, true, true, true, false);
				cachedKeySlot3 = BuildKeyFromSlot3(true, true, true, true, true, true, false);
				if (overrideOwner != null && overrideOwner.Length > 0)
				{
					licenseHolder = overrideOwner;
				}
				else if (configuredOwner != null && configuredOwner.Length > 0)
				{
					licenseHolder = configuredOwner;
				}
				else if (defaultOwner != null && defaultOwner.Length > 0)
				{
					licenseHolder = defaultOwner;
				}
				if (data == null)
				{
					data = new LicenseData();
				}
				LicenseData target = data;
				target.MachineKeys = cachedKeySlot1 + Config.StringTable.Get(612) + cachedKeySlot2 + Config.StringTable.Get(612) + cachedKeySlot3;
				data.Owner = Convert.ToBase64String(Encoding.Unicode.GetBytes(licenseHolder));
				PersistLicenseState(ref data, typeof(TrialLicenseProvider), false, folderName);
			}
			bool lockTaken = false;
			object lockObject = null;
			try
			{
				Monitor.Enter(lockObject = SyncRoot, ref lockTaken);
				if (!force && loaded && !timerStarted)
				{
					timerStarted = true;
					LicenseRefreshPoller.Timer = new Timer(LicenseRefreshPoller.OnTick, null, 500, 500);
					LicenseSession.Initialized += DetachRefreshHandler;
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
		}
		private static void DetachRefreshHandler()
		{
			if (!handlerRemoved)
			{
				handlerRemoved = true;
				try
				{
					LicenseSession.Initialized -= DetachRefreshHandler;
				}
				catch
				{
				}
			}
		}
		internal static bool CheckLicenseMatch(int maxMismatches, LicenseRequest request, ref bool segment2Matches, ref bool segment3Matches, ref bool segment4Matches, ref bool segment5Matches, ref bool segment1Matches, ref bool segment6Matches)
		{
			segment2Matches = false;
			segment3Matches = false;
			segment4Matches = false;
			segment5Matches = false;
			segment1Matches = false;
			segment6Matches = false;
			string key = BuildKeyFromSlot3(request.CheckSegment2, request.CheckSegment3, request.CheckSegment4, request.CheckSegment5, request.CheckSegment1, request.CheckSegment6, true);
			if (key.Length == 29)
			{
				int mismatches = 0;
				if (request.CheckSegment1 && request.HardwareKey.Substring(0, 4) != key.Substring(0, 4))
				{
					mismatches++;
				}
				if (request.HardwareKey.Substring(0, 4) == key.Substring(0, 4))
				{
					segment1Matches = true;
				}
				if (request.CheckSegment2 && request.HardwareKey.Substring(5, 4) != key.Substring(5, 4))
				{
					mismatches++;
				}
				if (request.HardwareKey.Substring(5, 4) == key.Substring(5, 4))
				{
					segment2Matches = true;
				}
				if (request.CheckSegment3 && request.HardwareKey.Substring(10, 4) != key.Substring(10, 4) && !IsAlternateSegment3(request.HardwareKey.Substring(10, 4)))
				{
					mismatches++;
				}
				if (request.HardwareKey.Substring(10, 4) == key.Substring(10, 4))
				{
					segment3Matches = true;
				}
				else if (IsAlternateSegment3(request.HardwareKey.Substring(10, 4)))
				{
					segment3Matches = true;
				}
				if (request.CheckSegment4 && request.HardwareKey.Substring(15, 4) != key.Substring(15, 4))
				{
					mismatches++;
				}
				if (request.HardwareKey.Substring(15, 4) == key.Substring(15, 4))
				{
					segment4Matches = true;
				}
				if (request.CheckSegment5 && request.HardwareKey.Substring(20, 4) != key.Substring(20, 4) && !IsAlternateSegment5(request.HardwareKey.Substring(20, 4)))
				{
					mismatches++;
				}
				if (request.HardwareKey.Substring(20, 4) == key.Substring(20, 4))
				{
					segment5Matches = true;
				}
				else if (IsAlternateSegment5(request.HardwareKey.Substring(20, 4)))
				{
					segment5Matches = true;
				}
				if (request.CheckSegment6 && request.HardwareKey.Substring(25, 4) != key.Substring(25, 4))
				{
					mismatches++;
				}
				if (request.HardwareKey.Substring(25, 4) == key.Substring(25, 4))
				{
					segment6Matches = true;
				}
				if (request.MismatchTolerance - mismatches < 0)
				{
					key = BuildKeyFromSlot2(request.CheckSegment2, request.CheckSegment3, request.CheckSegment4, request.CheckSegment5, request.CheckSegment1, request.CheckSegment6, true);
					if (key.Length == 29)
					{
						mismatches = 0;
						if (request.CheckSegment1 && request.HardwareKey.Substring(0, 4) != key.Substring(0, 4))
						{
							mismatches++;
						}
						if (request.CheckSegment2 && request.HardwareKey.Substring(5, 4) != key.Substring(5, 4))
						{
							mismatches++;
						}
						if (request.CheckSegment3 && request.HardwareKey.Substring(10, 4) != key.Substring(10, 4))
						{
							mismatches++;
						}
						if (request.CheckSegment4 && request.HardwareKey.Substring(15, 4) != key.Substring(15, 4))
						{
							mismatches++;
						}
						if (request.CheckSegment5 && request.HardwareKey.Substring(20, 4) != key.Substring(20, 4))
						{
							mismatches++;
						}
						if (request.CheckSegment6 && request.HardwareKey.Substring(25, 4) != key.Substring(25, 4))
						{
							mismatches++;
						}
					}
					if (request.MismatchTolerance - mismatches < 0)
					{
						key = BuildKeyFromSlot1(request.CheckSegment2, request.CheckSegment3, request.CheckSegment4, request.CheckSegment5, request.CheckSegment1, request.CheckSegment6, true);
						if (key.Length == 29)
						{
							mismatches = 0;
							if (request.CheckSegment1 && request.HardwareKey.Substring(0, 4) != key.Substring(0, 4))
							{
								mismatches++;
							}
							if (request.CheckSegment2 && request.HardwareKey.Substring(5, 4) != key.Substring(5, 4))
							{
								mismatches++;
							}
							if (request.CheckSegment3 && request.HardwareKey.Substring(10, 4) != key.Substring(10, 4))
							{
								mismatches++;
							}
							if (request.CheckSegment4 && request.HardwareKey.Substring(15, 4) != key.Substring(15, 4))
							{
								mismatches++;
							}
							if (request.CheckSegment5 && request.HardwareKey.Substring(20, 4) != key.Substring(20, 4))
							{
								mismatches++;
							}
							if (request.CheckSegment6 && request.HardwareKey.Substring(25, 4) != key.Substring(25, 4))
							{
								mismatches++;
							}
						}
						if (request.MismatchTolerance - mismatches < 0)
						{
							key = GetProductCode();
							if (request.HardwareKey == key && key != Config.StringTable.Get(4928))
							{
								mismatches = 0;
							}
						}
					}
				}
				return maxMismatches - mismatches >= 0;
			}
			return false;
		}
		internal static void ReadRegistryState(ref LicenseData data, string basePath, bool includeSubPath)
		{
			if (includeSubPath)
			{
				ReadRegistryValue(ref data, basePath, RegistrySubPath);
			}
			ReadRegistryValue(ref data, basePath, DefaultFolderName);
		}
		internal static void ReadRegistryValue(ref LicenseData data, string basePath, string folderName)
		{
			try
			{
				string primaryPath = LicenseDefaults.PrimaryRegistryPath;
				string secondaryPath = LicenseDefaults.SecondaryRegistryPath;
				string keyName = folderName + Config.StringTable.Get(612);
				RegistryKey currentUser = Registry.CurrentUser;
				RegistryKey registryKey = null;
				if (basePath == null)
				{
					registryKey = currentUser.OpenSubKey(primaryPath + keyName, writable: false);
					if (registryKey == null)
					{
						registryKey = currentUser.OpenSubKey(secondaryPath + keyName, writable: false);
					}
				}
				else
				{
					registryKey = currentUser.OpenSubKey(basePath + keyName, writable: false);
				}
				if (registryKey != null)
				{
					LicenseData candidate = new LicenseData();
					candidate.Load((string)registryKey.GetValue(Config.StringTable.Get(1924)), CipherKey, CipherIv);
					if (data == null)
					{
						data = candidate;
					}
					if (candidate.Revision > data.Revision)
					{
						data = candidate;
					}
				}
			}
			catch
			{
			}
		}
		internal static void ReadAssemblyDirectoryState(ref LicenseData data, Type type, string folderName)
		{
			string name = DefaultFolderName;
			if (folderName != null && folderName.Length > 0)
			{
				name = folderName;
			}
			try
			{
				if (Config.StringTable.GetAssemblyLocation(type.Assembly).ToString().Length > 0 && File.Exists(Config.StringTable.GetAssemblyLocation(type.Assembly).ToString()))
				{
					LicenseData candidate = new LicenseData();
					string content = FindStateInDirectory(Path.GetDirectoryName(Config.StringTable.GetAssemblyLocation(type.Assembly).ToString()), name);
					if (content != null && content.Length > 0)
					{
						candidate.Load(content, CipherKey, CipherIv);
						if (data == null)
						{
							data = candidate;
						}
						if (candidate.Revision > data.Revision)
						{
							data = candidate;
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				int startLetter = Encoding.UTF8.GetBytes(name)[0];
				startLetter &= 0xFF;
				if (startLetter > 26)
				{
					startLetter &= 0x0F;
				}
				startLetter += 64;
				ScanDriveForState(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name, startLetter, ref data);
				DriveInfo[] drives = DriveInfo.GetDrives();
				foreach (DriveInfo driveInfo in drives)
				{
					try
					{
						if (driveInfo.IsReady && driveInfo.DriveFormat == Config.StringTable.Get(4932) && driveInfo.DriveType.ToString().ToUpper() == Config.StringTable.Get(4936))
						{
							ScanDriveForState(driveInfo.Name, name, startLetter, ref data);
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}
		private static void ScanDriveForState(string root, string folderName, int startLetter, ref LicenseData data)
		{
			try
			{
				byte letter = (byte)startLetter;
				for (int i = 0; i < 26; i++)
				{
					letter = (byte)(letter + 1);
					if (letter > 90)
					{
						letter = 65;
					}
					string path = root;
					Encoding ascii = Encoding.ASCII;
					byte[] bytes = new byte[1] { letter };
					string[] directories = Directory.GetDirectories(path, ascii.GetString(bytes) + Config.StringTable.Get(1656));
					if (directories == null || directories.Length <= 0)
					{
						continue;
					}
					try
					{
						LicenseData candidate = new LicenseData();
						string content = FindStateInDirectory(directories[0], folderName);
						if (content != null && content.Length > 0)
						{
							candidate.Load(content, CipherKey, CipherIv);
							if (data == null)
							{
								data = candidate;
							}
							if (candidate.Revision > data.Revision)
							{
								data = candidate;
							}
						}
						break;
					}
					catch
					{
						break;
					}
				}
			}
			catch
			{
			}
		}
		internal static void ReadFileState(ref LicenseData data, string basePath, bool includeSubPath)
		{
			ReadCommonAppDataFile(ref data, basePath, DefaultFolderName);
			if (includeSubPath)
			{
				ReadCommonAppDataFile(ref data, basePath, RegistrySubPath);
			}
		}
		internal static void ReadCommonAppDataFile(ref LicenseData data, string basePath, string fileName)
		{
			try
			{
				string folder = LicenseDefaults.CommonDataFolder;
				if (basePath != null)
				{
					folder = basePath;
				}
				if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + folder + fileName))
				{
					LicenseData candidate = new LicenseData();
					candidate.Load(Encoding.Unicode.GetString(ReadAllFileBytes(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + folder + fileName)), CipherKey, CipherIv);
					if (data == null)
					{
						data = candidate;
					}
					if (candidate.Revision > data.Revision)
					{
						data = candidate;
					}
				}
			}
			catch
			{
			}
		}
	}
}
