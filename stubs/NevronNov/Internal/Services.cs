// Stands in for the platform service classes of Nevron Open Vision that an integration installs into NApplication (names as the toolkit ships them).
using System;
using System.Collections.Generic;
using Nevron.Nov.Graphics;
using Nevron.Nov.IO;

namespace Nevron.Nov.Internal
{
    public enum YKhb
    {
        NovGUI,
        NovServer,
    }

    public abstract class MMjd
    {
    }

    public abstract class UAS
    {
        internal int CommandDepth { get; private set; }

        internal void ICM()
        {
            CommandDepth++;
        }

        internal void GCM()
        {
            if (CommandDepth > 0)
                CommandDepth--;
        }
    }

    public abstract class IxId
    {
    }

    public abstract class ffCb
    {
    }

    public abstract class nfCd
    {
    }

    public abstract class CYbb
    {
    }

    public abstract class OIME
    {
    }

    internal sealed class tGKj : MMjd
    {
        internal static readonly tGKj xGKj = new tGKj();
    }

    internal static class rKKj
    {
        internal static readonly NImageService IlKj = new NImageService();
    }

    internal sealed class rEKj : IxId
    {
        internal static readonly rEKj UEKj = new rEKj();
    }

    internal sealed class pEKj : ffCb
    {
        internal static readonly pEKj QEKj = new pEKj();
    }

    internal sealed class MAlj : nfCd
    {
    }

    internal static class rGKj
    {
        internal static readonly NReflectionService SGKj = new NReflectionService();
    }

    internal sealed class YGKj : CYbb
    {
        internal static readonly YGKj GhKj = new YGKj();
    }

    internal static class jlKj
    {
        internal static readonly NMachineInfoService OlKj = new NMachineInfoService();
    }

    internal sealed class EfKj : OIME
    {
        internal static readonly EfKj tfKj = new EfKj();
    }

    internal sealed class bEId : NFileSystemService
    {
        internal bEId(NPath path) : base(path)
        {
        }
    }

    internal static class SAlj
    {
        internal static NFileSystem Ablj
        {
            get { return NFileSystem.Current; }
        }
    }
}

namespace Nevron.Nov
{
    public class NReflectionService
    {
    }

    public class NMachineInfoService
    {
    }
}
