// Stand-in for the host's ZwSoft.ZwCAD.Runtime API: how a plug-in declares its start and its commands.
using System;

namespace ZwSoft.ZwCAD.Runtime
{
    /// <summary>The plug-in's entry: the host calls Initialize after loading it and Terminate at exit.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        UsePickSet = 2,
        Session = 0x200000
    }

    /// <summary>Marks a method as a command typed by its global name.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) : this(globalName, CommandFlags.Modal) { }

        public CommandMethodAttribute(string globalName, CommandFlags flags)
        {
            GlobalName = globalName;
            Flags = flags;
        }

        public string GlobalName { get; }
        public CommandFlags Flags { get; }
    }

    /// <summary>The kinds of values a command's arguments hold (the result buffer's type codes).</summary>
    public enum LispDataType
    {
        Text = 5005
    }

    /// <summary>The host's status-bar progress meter; the plug-in only declares one.</summary>
    public class ProgressMeter
    {
    }
}
