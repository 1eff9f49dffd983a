/*
 * Wraps native AutoCAD exports from acad.exe so managed code can redraw, switch between text and
 * graphics screens, read and set command echo, run commands and call LISP functions or read LISP
 * symbols. AddTypedValue turns .NET values into ResultBuffer entries, and the Send and Evaluate
 * methods build buffers with it before passing the buffer's unmanaged pointer to acedCmd or
 * acedInvoke. The structures at the end are fixed-layout records whose inline arrays have set
 * lengths. Every type here runs LicenseManager.Validate from its static constructor, so the
 * license check happens once, when the type is first initialized.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace App.Drawing
{
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class AutoCadCommands
    {
        /// <summary>
        /// If validation throws, the exception comes out as a TypeInitializationException, and
        /// every later use of the class fails the same way.
        /// </summary>
        static AutoCadCommands()
        {
            LicenseManager.Validate(typeof(AutoCadCommands));
        }

        #region Private subroutines
        /// <summary>
        /// Takes an array of long rather than a single entity name, so RedrawAll can pass null.
        /// </summary>
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity()]
        static extern private int acedRedraw(long[] Ent, int Mode);
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        static extern private int acedTextScr();
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        static extern private int acedGraphScr();
        /// <summary>
        /// No calling convention is given here, so the platform default applies, unlike the other
        /// imports.
        /// </summary>
        [DllImport("acad.exe")]
        static extern private int acedCmd(IntPtr rbp);
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity()]
        static extern private int acedPutSym(string p, IntPtr x);
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity()]
        static extern private int acedGetSym(string p, out IntPtr x);
        /// <summary>
        /// The out pointer is zero when nothing is returned; the int status is not read by any
        /// caller in this class.
        /// </summary>
        [DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity()]
        static extern private int acedInvoke(IntPtr arguments, out IntPtr results);
        /// <summary>
        /// Appends zero, one or two entries for one value; rb is passed by ref but only added to,
        /// never replaced.
        /// </summary>
        static private void AddTypedValue(ref ResultBuffer rb, object o)
        {
            // When flag 140 is set, nothing is appended, so callers send a buffer with fewer
            // entries than arguments.
            if (Config.StringTable.GetFlag(140))
            {
                return;
            }
            if (o == null)
            {
                // Null becomes an empty text entry, so the argument position is still filled.
                rb.Add(new TypedValue((int)LispDataType.Text, ""));
            }
            else
            {
                if (o is string)
                {
                    rb.Add(new TypedValue((int)LispDataType.Text, o));
                }
                else if (o is Point2d)
                {
                    // A point is preceded by a text entry from the string table, so one Point2d
                    // argument adds two entries: the text, then the point.
                    rb.Add(new TypedValue((int)LispDataType.Text, Config.StringTable.Get(1920)));
                    rb.Add(new TypedValue((int)LispDataType.Point2d, o));
                }
                else if (o is Point3d)
                {
                    rb.Add(new TypedValue((int)LispDataType.Text, Config.StringTable.Get(1920)));
                    rb.Add(new TypedValue((int)LispDataType.Point3d, o));
                }
                else if (o is ObjectId)
                {
                    rb.Add(new TypedValue((int)LispDataType.ObjectId, o));
                }
                else if (o is SelectionSet)
                {
                    rb.Add(new TypedValue((int)LispDataType.SelectionSet, o));
                }
                else if (o is double)
                {
                    rb.Add(new TypedValue((int)LispDataType.Double, o));
                }
                else if (o is short)
                {
                    rb.Add(new TypedValue((int)LispDataType.Int16, o));
                }
                else if (o is int)
                {
                    rb.Add(new TypedValue((int)LispDataType.Int32, o));
                }
                else if (o is TypedValue)
                {
                    // A ready-made TypedValue is appended as is. A value of any type not tested
                    // above, such as a long, float or bool, adds nothing.
                    rb.Add((TypedValue)o);
                }
            }
        }
        #endregion // Private subroutines

        #region Public subroutines
        static public void RedrawAll()
        {
            // A null entity array with mode 1 applies the redraw to the graphics screen rather
            // than to one entity.
            acedRedraw(null, 1);
        }
        static public void SetTextScreen(bool value)
        {
            if (value)
            {
                acedTextScr();
            }
            else
            {
                acedGraphScr();
            }
        }
        static public bool GetCommandEcho()
        {
            // True only when the variable converts to exactly 1; any other value reads as false.
            return Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(Config.StringTable.Get(1768))) == 1;
        }
        static public void SetCommandEcho(bool value)
        {
            // Convert.ToInt16 writes 1 for true and 0 for false, as a short.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(Config.StringTable.Get(1768), Convert.ToInt16(value));
        }
        /// <summary>
        /// Sends a single value as one command call; the buffer is disposed afterwards and any
        /// exception is swallowed.
        /// </summary>
        static public void SendCommand(string command, object value)
        {
            ResultBuffer rb = new ResultBuffer();
            AddTypedValue(ref rb, value);
            using (rb)
            {
                try
                {
                    acedCmd(rb.UnmanagedObject);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// When flag 144 is set, the caller's rb is disposed here, so it cannot be reused; when the
        /// flag is clear, nothing is sent and rb is left undisposed.
        /// </summary>
        static public void SendCommandBuffer(bool term, ResultBuffer rb)
        {
            if (Config.StringTable.GetFlag(144))
            {
                ResultBuffer rbout = new ResultBuffer();
                using (rb)
                {
                    using (rbout)
                    {
                        try
                        {
                            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                            // Captures the command name running before the send, so the loop below
                            // can tell when the command started by rb has ended.
                            string cmdInProgress = doc.CommandInProgress;
                            acedCmd(rb.UnmanagedObject);
                            // Keeps passing the empty rbout until CommandInProgress returns to its
                            // captured value. For example, "" is captured, LINE starts, and the
                            // empty buffer is sent until the name is "" again. An exception ends
                            // the loop and is swallowed.
                            while (doc.CommandInProgress != cmdInProgress)
                            {
                                acedCmd(rbout.UnmanagedObject);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as SendCommandBuffer, gated by flag 148, but the buffer is built here from
        /// args.
        /// </summary>
        static public void SendCommandArgs(bool term, params object[] args)
        {
            if (Config.StringTable.GetFlag(148))
            {
                ResultBuffer rb = new ResultBuffer();
                ResultBuffer rbout = new ResultBuffer();
                // Each argument adds zero, one or two entries, depending on its type and flag 140.
                foreach (object o in args)
                {
                    AddTypedValue(ref rb, o);
                }
                using (rb)
                {
                    using (rbout)
                    {
                        try
                        {
                            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                            string cmdInProgress = doc.CommandInProgress;
                            acedCmd(rb.UnmanagedObject);
                            while (doc.CommandInProgress != cmdInProgress)
                            {
                                acedCmd(rbout.UnmanagedObject);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The input buffer is not disposed here. Returns null when acedInvoke yields no result, so
        /// callers must check for null.
        /// </summary>
        static public ResultBuffer EvaluateBuffer(ResultBuffer rbFuncAndArgs)
        {
            IntPtr res = IntPtr.Zero;
            acedInvoke(rbFuncAndArgs.UnmanagedObject, out res);
            if (res != IntPtr.Zero)
            {
                // The true argument makes the returned ResultBuffer own the native list and free
                // it on disposal, so the caller must dispose it.
                return ResultBuffer.Create(res, true);
            }
            else
                return null;
        }
        /// <summary>
        /// The first entry is the function name as text, then the arguments. For example, ("f",
        /// 2.0, 3) gives Text "f", Double 2.0, Int32 3.
        /// </summary>
        static public ResultBuffer EvaluateExpression(string funcname, params object[] args)
        {
            ResultBuffer rb = new ResultBuffer() { new TypedValue((int)LispDataType.Text, funcname) };
            foreach (object o in args)
            {
                AddTypedValue(ref rb, o);
            }
            // Only the request buffer is disposed; the result from EvaluateBuffer is a separate
            // buffer owned by the caller.
            using (rb)
            {
                return EvaluateBuffer(rb);
            }
        }
        /// <summary>
        /// Returns null when the symbol yields no buffer; a non-null result is owned by the caller,
        /// as in EvaluateBuffer.
        /// </summary>
        static internal ResultBuffer GetSymbolBuffer(string name)
        {
            IntPtr res = IntPtr.Zero;
            acedGetSym(name, out res);
            if (res != IntPtr.Zero)
            {
                return ResultBuffer.Create(res, true);
            }
            else
                return null;
        }
        #endregion // Public subroutines
    }

    #region Structures
    /// <summary>
    /// Marshals as 16 inline bytes: 4, 2, 2 and 8. Any array assigned to a field must have at least
    /// its SizeConst length to marshal.
    /// </summary>
    public struct FixedByteBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Signature;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] Major;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] Minor;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Payload;

        static FixedByteBlock()
        {
            LicenseManager.Validate(typeof(FixedByteBlock));
        }
    }
    /// <summary>
    /// Holds an Int32, the 16-byte block, an Int32 and a pointer-sized handle, in that order. The
    /// handle's size differs between 32- and 64-bit processes.
    /// </summary>
    public struct RecordWithBlock
    {
        public Int32 Size;
        public FixedByteBlock Header;
        public Int32 Length;
        public IntPtr Handle;

        static RecordWithBlock()
        {
            LicenseManager.Validate(typeof(RecordWithBlock));
        }
    }
    public struct RecordWithBlockAlt
    {
        public Int32 Code;
        public FixedByteBlock Header;
        public Int32 Length;
        public IntPtr Handle;

        static RecordWithBlockAlt()
        {
            LicenseManager.Validate(typeof(RecordWithBlockAlt));
        }
    }
    /// <summary>
    /// Name is marshaled as exactly 255 inline bytes after the Int32.
    /// </summary>
    public struct NameBuffer
    {
        public Int32 Size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public byte[] Name;

        static NameBuffer()
        {
            LicenseManager.Validate(typeof(NameBuffer));
        }
    }
    /// <summary>
    /// An Int32 followed by three unsigned 16-bit fields.
    /// </summary>
    public struct WordFlags
    {
        public Int32 Size;
        public UInt16 VendorId;
        public UInt16 ProductId;
        public UInt16 VersionNumber;

        static WordFlags()
        {
            LicenseManager.Validate(typeof(WordFlags));
        }
    }
    /// <summary>
    /// Five shorts, a 16-short inline array, then ten trailing shorts, all of which must keep this
    /// order for the layout to hold.
    /// </summary>
    public struct ShortRecord
    {
        public short Left;
        public short Top;
        public short Right;
        public short Bottom;
        public short FeatureReportByteLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public short[] Table;
        public short Reserved1;
        public short Reserved2;
        public short Reserved3;
        public short Reserved4;
        public short Reserved5;
        public short Reserved6;
        public short Reserved7;
        public short Reserved8;
        public short Reserved9;
        public short Reserved10;

        static ShortRecord()
        {
            LicenseManager.Validate(typeof(ShortRecord));
        }
    }
    #endregion // Structures
}
