using Licensing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using App.Licensing;
using Config;
namespace App.Licensing
{
	internal partial class TrialLicenseProvider : System.ComponentModel.LicenseProvider
	{
		internal struct NativeDataRecord
		{
			public IntPtr BaseAddress;
			public int Size;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
			public string FilePath;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 132)]
			public string DisplayName;
			public uint Flags;
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Reserved;
			public int Identifier;
			public uint ParentIdentifier;
			public uint ThreadCount;
			public IntPtr ContextHandle;
			public TrialLicenseProvider.NativeLinkRecord PrimaryLink;
			public TrialLicenseProvider.NativeLinkRecord SecondaryLink;
			public TrialLicenseProvider.NativeLinkRecord TertiaryLink;
			public bool IsEnabled;
			public TrialLicenseProvider.NativeLinkRecord NextLink;
			public TrialLicenseProvider.NativeLinkRecord PreviousLink;
			public int LeftOffset;
			public int TopOffset;
		}
	}
}
namespace ComponentAttributes
	{
		[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Parameter | System.AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
		
		[System.Runtime.InteropServices.ComVisible(true)]
		internal sealed class FeatureFlagsAttribute : System.Attribute
		{
			[System.Runtime.CompilerServices.SpecialName]
			public  System.Boolean GetAllowDesignTime()
			{
			    return allowDesignTime;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public  void SetAllowDesignTime(System.Boolean value)
			{
			allowDesignTime = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public  System.Boolean GetAllowRuntimeUse()
			{
			    return allowRuntimeUse;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public  void SetAllowRuntimeUse(System.Boolean value)
			{
			allowRuntimeUse = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public  System.String GetLicenseKey()
			{
			    return licenseKey;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public  void SetLicenseKey(System.String value)
			{
			licenseKey = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public  System.Boolean GetIsCompatible()
			{
			    return isCompatible;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public  void SetIsCompatible(System.Boolean value)
			{
			isCompatible = value;
			}
			
			
			
			
			private System.Boolean allowDesignTime = true;
			private System.Boolean allowRuntimeUse = true;
			private System.Boolean isCompatible = true;
			private System.String licenseKey = "";
		}
	}
	namespace ClassAttributes
	{
		[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
		
		internal sealed class ClassOnlyAttribute : System.Attribute
		{
		}
	}
