// Stand-in for the C++ compiler runtime and its managed-module support (outside code that can't
// be had here): only the members the module calls, doing the real work with .NET equivalents.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal const int EINVAL = 22;
    internal const int ERANGE = 34;
    internal const int DISP_E_BADVARTYPE = unchecked((int)0x80020008);

    internal static void* @new(ulong size)
    {
        return NativeMemory.Alloc((nuint)size);
    }

    // NativeMemory.Free ignores null, as delete does.
    internal static void delete(void* p)
    {
        NativeMemory.Free(p);
    }

    // Array delete.
    internal static void FreeMemory(void* p)
    {
        delete(p);
    }

    internal static void FreeNative(void* p)
    {
        delete(p);
    }

    internal static void* AllocateNativeCore(ulong size)
    {
        return NativeMemory.Alloc((nuint)size);
    }

    // Buffer.MemoryCopy copies as if through a temporary, so it serves both.
    internal static int memcpy_s(void* dest, ulong destBytes, void* src, ulong count)
    {
        return CopyChecked(dest, destBytes, src, count);
    }

    internal static int memmove_s(void* dest, ulong destBytes, void* src, ulong count)
    {
        return CopyChecked(dest, destBytes, src, count);
    }

    internal static int CopyChecked(void* dest, ulong destBytes, void* src, ulong count)
    {
        if (count == 0)
        {
            return 0;
        }
        // Errors here only return EINVAL or ERANGE. The CRT's memcpy_s and memmove_s first call
        // the invalid parameter handler, which by default ends the process. memcpy_s also zeroes
        // the destination when src is null or destBytes is too small.
        if (dest == null || src == null)
        {
            return EINVAL;
        }
        if (count > destBytes)
        {
            return ERANGE;
        }
        Buffer.MemoryCopy(src, dest, destBytes, count);
        return 0;
    }

    internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> fn, void* p)
    {
        fn(p);
    }

    internal static void __ExceptionPtrCopy(void* target, void* source)
    {
        *(std.exception_ptr*)target = *(std.exception_ptr*)source;
    }

    internal static void VariantInit(tagVARIANT* v)
    {
        *v = default;
    }

    /// <summary>
    /// Only the listed value types are copied, bit for bit, and any other vt, BSTR included, gives
    /// DISP_E_BADVARTYPE. The Windows VariantCopy instead clears what dest held, copies strings and
    /// adds references to interfaces.
    /// </summary>
    internal static int VariantCopy(tagVARIANT* dest, tagVARIANT* src)
    {
        switch (src->vt)
        {
            case 0: case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 10: case 11:
            case 16: case 17: case 18: case 19: case 20: case 21: case 22: case 23:
                *dest = *src;
                return 0;
            default:
                return DISP_E_BADVARTYPE;
        }
    }

    internal static void _com_issue_error(int hr)
    {
        throw new COMException(null, hr);
    }

    // Module start-up state.
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;
    internal static CrtImplementationDetails.Progress.State dvr, dvw, dvz, dwh;
    internal static bool dvt, perProcessInitialized, defaultDomainInitialized, nativeInitialized, nativeStartupDone;
    internal static int dwc, dwe;

    // Registered exit callbacks, per kind.
    internal static readonly List<Action> exitCallbacks = new List<Action>();
    internal static readonly List<Action> appExitCallbacks = new List<Action>();

    // C runtime cleanup without exiting the process.
    internal static void _cexit()
    {
        // The CRT's _cexit also runs the registered atexit and onexit handlers and flushes every
        // open stream; this one only flushes Console.Out.
        Console.Out.Flush();
    }

    internal static void _exit_callback()
    {
        RunCallbacks(exitCallbacks);
    }

    internal static void _app_exit_callback()
    {
        RunCallbacks(appExitCallbacks);
    }

    internal static void RunCallbacks(List<Action> callbacks)
    {
        for (int i = callbacks.Count - 1; i >= 0; i--)
        {
            callbacks[i]();
        }
        callbacks.Clear();
    }

    // The module has per-process initialisation.
    internal static bool HasPerProcessInitialization()
    {
        return true;
    }

    // The module has native initialisation.
    internal static bool HasNativeInitialization()
    {
        return true;
    }

    // Default-domain initialisation.
    internal static void InitializeDefaultAppDomainCore()
    {
        if (HasNativeInitialization() && __native_startup_state == __enative_startup_state.__uninitialized)
        {
            __native_startup_state = __enative_startup_state.__initializing;
            __native_startup_state = __enative_startup_state.__initialized;
            nativeStartupDone = true;
            nativeInitialized = true;
        }
        if (HasPerProcessInitialization())
        {
            perProcessInitialized = true;
        }
        defaultDomainInitialized = true;
    }

    // Records the message a failure of the current load stage reports.
    internal static void SetLoadFailureMessage(NativeLoadState* state, string message)
    {
        if (state->failureMessage != null)
        {
            Marshal.FreeHGlobal((IntPtr)state->failureMessage);
        }
        state->failureMessage = message == null ? null : (char*)Marshal.StringToHGlobalUni(message);
    }

    // Unload handler: runs the module's teardown.
    internal static void OnModuleUnload(object sender, EventArgs e)
    {
        UninitializeModule(null);
    }

    // Kept for the process lifetime: SetLoadFailureMessage stores the stage message in it.
    internal static CrtImplementationDetails.LanguageSupport* languageSupport;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void LoadModule()
    {
        languageSupport = (CrtImplementationDetails.LanguageSupport*)NativeMemory.AllocZeroed((nuint)sizeof(CrtImplementationDetails.LanguageSupport));
        try
        {
            InitializeDefaultAppDomain(languageSupport);
            RegisterUnloadEvents(languageSupport);
        }
        catch (Exception ex) when (ex is not CrtImplementationDetails.ModuleLoadException)
        {
            ThrowModuleLoadException(new string(languageSupport->state.failureMessage), ex);
        }
    }
}

namespace std
{
    internal unsafe struct exception_ptr
    {
        internal void* _Data1;
        internal void* _Data2;
    }

    internal unsafe struct _Iterator_base12
    {
        internal void* _Myproxy;
    }

#pragma warning disable CS8981 // the runtime's own lower-case name
    internal struct lb
    {
        internal byte _Value;
    }
#pragma warning restore CS8981
}

[StructLayout(LayoutKind.Sequential)]
internal struct tagVARIANT
{
    internal ushort vt;
    internal ushort wReserved1;
    internal ushort wReserved2;
    internal ushort wReserved3;
    internal long llVal;
}

internal struct _variant_t
{
    internal tagVARIANT variant;
}

internal enum __enative_startup_state { __uninitialized = 0, __initializing, __initialized }

internal unsafe struct NativeLoadState
{
    internal char* failureMessage;
}

namespace CrtImplementationDetails
{
    internal struct LanguageSupport
    {
        internal NativeLoadState state;
    }

    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message) { }

        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        internal Exception NestedException { get; }
    }

    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal readonly List<EventHandler> Handlers = new List<EventHandler>();

        internal void AddHandler(EventHandler handler)
        {
            Handlers.Add(handler);
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }

    internal static class Progress
    {
        internal enum State { NotStarted, Started, Completed }
    }
}
