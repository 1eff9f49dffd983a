using System.Collections.Generic;
using System.Web;
using System.ServiceModel;
using Licensing;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;


class LookupTable
{
    /// <summary>
    /// Stays null until some code assigns it; a single static instance is shared process-wide.
    /// </summary>
    internal static Dictionary<string, int> Lookup;

}
