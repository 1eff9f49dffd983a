using System.Reflection;
using System.ServiceModel;

/// <summary>
/// WCF service contract whose single operation takes and returns raw byte arrays.
/// </summary>
[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
[ServiceContract]
public interface IRemoteTransform
{
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [OperationContract]
    byte[] Transform(byte[] data);
}
