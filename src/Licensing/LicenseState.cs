using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
namespace Licensing
{
	internal class LicenseBridge
	{
		public static System.String QueryLicense(System.Boolean option1,System.Boolean option2,System.Boolean option3,
		      System.Boolean option4,System.Boolean option5,System.Boolean option6)
		{
		    System.Boolean lockTaken = false;
		    System.Object lockObject = null;
		    try
		    {
		        System.Threading.Monitor.Enter(lockObject=App.Licensing.TrialLicenseProvider.SyncRoot, ref lockTaken);
		        App.Licensing.TrialLicenseProvider.InitializeLicense(false);
		        return App.Licensing.TrialLicenseProvider.BuildLicenseKey(option1,option3,option4,option2,option5,option6);
		    }
		    finally
		    {
		        if (lockTaken)
		            System.Threading.Monitor.Exit(lockObject);
		    }

		}
		public static void CheckLicenseKey(System.String licenseKey,out System.Boolean option1,out System.Boolean option2,
		      out System.Boolean option3,out System.Boolean option4,out System.Boolean option5,out System.Boolean option6)
		{
		    if (Config.StringTable.GetFlag(1348))
		    {
		        option1 = option2 = option3 = option4 = option5 = option6 = false;
		        return;
		    }
		    App.Licensing.TrialLicenseProvider.LicenseRequest request = new App.Licensing.TrialLicenseProvider.LicenseRequest();
		    request.CheckOption4 = true;
		    request.CheckOption2 = true;
		    request.CheckOption3 = true;
		    request.CheckOption6 = true;
		    request.CheckOption1 = true;
		    request.CheckOption5 = true;
		    request.HardwareKey = licenseKey;
		    System.Boolean match1 = false;
		    System.Boolean match2 = false;
		    System.Boolean match3 = false;
		    System.Boolean match4 = false;
		    System.Boolean match5 = false;
		    System.Boolean match6 = false;
		    App.Licensing.TrialLicenseProvider.CheckLicenseMatch(0,request,ref match1,ref match2,ref match3,ref match4,ref match5,ref match6);
		    option1 = match1;
		    option2 = match4;
		    option3 = match2;
		    option4 = match3;
		    option5 = match5;
		    option6 = match6;
		}


	}

	internal class LicenseState
	{
		internal bool isStatusOverridden;
		internal LicenseCheckResult currentStatus;
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetFloatingLicense()
		{
		    return FloatingLicense;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetFloatingLicense(System.Boolean value)
		{
		FloatingLicense = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.String GetCachedLicenseServer()
		{
		    return cachedLicenseServer;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetCachedLicenseServer(System.String value)
		{
		cachedLicenseServer = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  LicenseCheckResult GetStatus()
		{
		    if (isStatusOverridden)
		        if (currentStatus == (LicenseCheckResult)7 ||
		            currentStatus == (LicenseCheckResult)10 ||
		            currentStatus == (LicenseCheckResult)13 ||
		            currentStatus == (LicenseCheckResult)11)
		            return currentStatus;
		    return status;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetStatus(LicenseCheckResult value)
		{
		status = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  LicenseCheckResult GetLastStatus()
		{
		    return lastStatus;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetLastStatus(LicenseCheckResult value)
		{
		lastStatus = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  LicenseCheckResult GetPendingStatus()
		{
		    return pendingStatus;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetPendingStatus(LicenseCheckResult value)
		{
		pendingStatus = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  ResourceLocation GetSettings()
		{
		    return settings;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetSettings(ResourceLocation value)
		{
		settings = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsLoaded()
		{
		    return isLoaded;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsLoaded(System.Boolean value)
		{
		isLoaded = value;
		}
		
		internal LicenseState()
		{
		
		}
		System.DateTime expirationDate = System.DateTime.Now;
		
		public bool FloatingLicense
		{
		    get
		    {
		        return floatingLicense;
		    }
		    set
		    {
		        floatingLicense = value;
		    }
		}
		
		public string LicenseServer
		{
		    get
		    {
		        return licenseServer;
		    }
		    set
		    {
		        licenseServer = value;
		    }
		}
		
		public System.DateTime ExpirationDate
		{
		    get
		    {
		        return expirationDate;
		    }
		    set
		    {
		        expirationDate = value;
		    }
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsValidated()
		{
		    return isValidated;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsValidated(System.Boolean value)
		{
		isValidated = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsTrialExpired()
		{
		    return isTrialExpired;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsTrialExpired(System.Boolean value)
		{
		isTrialExpired = value;
		}
		
		public int ExpirationDays
		{
		    get
		    {
		        return expirationDays;
		    }
		    set
		    {
		        expirationDays = value;
		    }
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Int32 GetRemainingDays()
		{
		    return remainingDays;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetRemainingDays(System.Int32 value)
		{
		remainingDays = value;
		}
		
		public int Executions
		{
		    get
		    {
		        return executions;
		    }
		    set
		    {
		        executions = value;
		    }
		}

		[System.Runtime.CompilerServices.SpecialName]
		public  System.Int32 GetPendingExecutions()
		{
		    return pendingExecutions;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetPendingExecutions(System.Int32 value)
		{
		pendingExecutions = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsHardwareBound()
		{
		    return isHardwareBound;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsHardwareBound(System.Boolean value)
		{
		isHardwareBound = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsDebugMode()
		{
		    return isDebugMode;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsDebugMode(System.Boolean value)
		{
		isDebugMode = value;
		}
		
		public int Runtime
		{
		    get
		    {
		        return runtime;
		    }
		    set
		    {
		        runtime = value;
		    }
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsOfflineAllowed()
		{
		    return isOfflineAllowed;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsOfflineAllowed(System.Boolean value)
		{
		isOfflineAllowed = value;
		}
		
		public int GlobalTime
		{
		    get
		    {
		        return globalTime;
		    }
		    set
		    {
		        globalTime = value;
		    }
		}
		string hardwareId = App.Licensing.TrialLicenseProvider.LicenseDefaults.DefaultHardwareId;
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Int32 GetGlobalTimeOffset()
		{
		    return globalTimeOffset;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetGlobalTimeOffset(System.Int32 value)
		{
		globalTimeOffset = value;
		}
		
		public int Instances
		{
		    get
		    {
		        return instances;
		    }
		    set
		    {
		        instances = value;
		    }
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsSingleInstance()
		{
		    return isSingleInstance;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsSingleInstance(System.Boolean value)
		{
		isSingleInstance = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsNetworkChecked()
		{
		    return isNetworkChecked;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsNetworkChecked(System.Boolean value)
		{
		isNetworkChecked = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public  System.String GetLicenseText()
		{
		    try
		    {

		        App.Licensing.TrialLicenseProvider.LicenseData data;
		        System.Boolean lockTaken = false;
		        System.Object lockObject = null;
		        try
		        {
		            lockTaken = false;
		            System.Threading.Monitor.Enter(lockObject=App.Licensing.TrialLicenseProvider.SyncRoot, ref lockTaken);
		            App.Licensing.TrialLicenseProvider.EnsureLicenseLoaded(true);
		            data = null;
		            App.Licensing.TrialLicenseProvider.ReadRegistryState(ref data, null, true);
		            App.Licensing.TrialLicenseProvider.ReadAssemblyDirectoryState(ref data, GetType(), null);
		            App.Licensing.TrialLicenseProvider.ReadFileState(ref data, null, true);
		            if (data == null)
		                data = new App.Licensing.TrialLicenseProvider.LicenseData();
		            return data.LicenseText.Replace(Config.StringTable.Get(5628),Config.StringTable.Get(2376));
		        }
		        finally
		        {
		            if (lockTaken)
		                System.Threading.Monitor.Exit(lockObject);
		        }
		    }
		    catch
		    {
		    }

		    return "";
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetLicenseText(System.String value)
		{

		    if (!Config.StringTable.GetFlag(1352))
		        return;
		    try
		    {
		        App.Licensing.TrialLicenseProvider.LicenseData data;
		        System.Boolean lockTaken = false;
		        System.Object lockObject = null;
		        try
		        {
		            lockTaken = false;
		            System.Threading.Monitor.Enter(lockObject=App.Licensing.TrialLicenseProvider.SyncRoot, ref lockTaken);
		            App.Licensing.TrialLicenseProvider.EnsureLicenseLoaded(true);
		            data = null;
		            App.Licensing.TrialLicenseProvider.ReadRegistryState(ref data, null, true);
		            App.Licensing.TrialLicenseProvider.ReadAssemblyDirectoryState(ref data, GetType(), null);
		            App.Licensing.TrialLicenseProvider.ReadFileState(ref data, null, true);
		            if (data == null)
		                data = new App.Licensing.TrialLicenseProvider.LicenseData();
		            data.LicenseText = value.Replace(Config.StringTable.Get(2376),Config.StringTable.Get(5628));
		            App.Licensing.TrialLicenseProvider.PersistLicenseState(ref data, GetType(), true, null);
		        }
		        finally
		        {
		            if (lockTaken)
		                System.Threading.Monitor.Exit(lockObject);
		        }
		    }
		    catch
		    {
		    }



		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsHardwareIdLocked()
		{
		    return isHardwareIdLocked;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsHardwareIdLocked(System.Boolean value)
		{
		isHardwareIdLocked = value;
		}
		
		public string HardwareID
		{
		    get
		    {
		        return hardwareId;
		    }
		    set
		    {
		        hardwareId = value;
		    }
		}
		SortedList licenseTable = new SortedList();
		string licenseServer = Config.StringTable.Get(4968);

		[System.Runtime.CompilerServices.SpecialName]
		public  System.Collections.SortedList GetLicenseTable()
		{
		    return licenseTable;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetLicenseTable(System.Collections.SortedList value)
		{
		licenseTable = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsCached()
		{
		    return isCached;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsCached(System.Boolean value)
		{
		isCached = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsSynchronized()
		{
		    return isSynchronized;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsSynchronized(System.Boolean value)
		{
		isSynchronized = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsRegistered()
		{
		    return isRegistered;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsRegistered(System.Boolean value)
		{
		isRegistered = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsRemote()
		{
		    return isRemote;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsRemote(System.Boolean value)
		{
		isRemote = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsOfflineMode()
		{
		    return isOfflineMode;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsOfflineMode(System.Boolean value)
		{
		isOfflineMode = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsEvaluation()
		{
		    return isEvaluation;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsEvaluation(System.Boolean value)
		{
		isEvaluation = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Boolean GetIsActivated()
		{
		    return isActivated;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetIsActivated(System.Boolean value)
		{
		isActivated = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  System.Int32 GetSessionCount()
		{
		    return sessionCount;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public  void SetSessionCount(System.Int32 value)
		{
		sessionCount = value;
		}
		

		string cachedLicenseServer = Config.StringTable.Get(4968);
		bool floatingLicense = false;

		bool isValidated = false;
		bool isTrialExpired = false;
		int expirationDays;
		int remainingDays = 0;
		int executions;
		int sessionCount;
		int pendingExecutions = 0;
		bool isHardwareBound = false;
		bool isDebugMode = false;
		int runtime = 0;
		bool isOfflineAllowed = false;
		int globalTime;
		int globalTimeOffset = 0;
		int instances;
		bool isSingleInstance = false;
		bool isNetworkChecked = false;

		bool isLoaded = false;
		 bool isHardwareIdLocked = false;
		
		bool isCached = false;
		bool isSynchronized = false;
		bool isRegistered = false;
		bool isRemote = false;
		bool isOfflineMode = false;
		bool isEvaluation = false;
		bool isActivated = false;
		LicenseCheckResult status;
		LicenseCheckResult lastStatus;
		LicenseCheckResult pendingStatus;
		ResourceLocation settings;
		

	}
	static class LicenseAccessor
	{
		[System.Runtime.CompilerServices.SpecialName]
		public static LicenseState GetLicenseState()
		{
		    return LicenseSession.GetCurrent();
		}
		[System.Runtime.CompilerServices.SpecialName]
		public static LicenseCheckResult GetLicenseStatus()
		{
		    return LicenseSession.GetCurrent().GetStatus();
		}
		
	}
}
