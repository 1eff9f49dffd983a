using System.ServiceModel;
using System.Web;
using System.Reflection;
using System.Security.Cryptography;

namespace Licensing
{
    /// <summary>
    /// Each member has a fixed integer value, so reordering members keeps the numbers unchanged.
    /// </summary>
    enum ResourceLocation : int 
    {
         [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Inbuilt = 0,

        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        ExternalAssembly = 1,

        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        HDD = 2
    }    
}
