using System;
using System.Runtime.InteropServices;

/// <summary>
/// Глобальные функции модуля (в C++/CLI - функции &lt;Module&gt;): выделение памяти new/delete,
/// освобождение библиотеки, признак отмены чтения состояния.
/// </summary>
internal partial class Module1
{
    //признак отмены чтения состояния (сбрасывается в начале StateSection.GetStateValue)
    internal static bool IsCanceledStateRead;

    //operator new: неуправляемый буфер, заполненный нулями
    internal static unsafe byte* @new(int size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal(size).ToPointer();
        for (int i = 0; i < size; i++)
            p[i] = 0;
        return p;
    }

    //operator delete
    internal static unsafe void delete(void* p)
    {
        if (p != null)
            Marshal.FreeHGlobal(new IntPtr(p));
    }

    //протокол и канал связи теперь управляемые объекты: освобождать нечего
    internal static int FreeLibrary(int hModule)
    {
        return 1;
    }

    //освобождение библиотеки канала связи (RenteNex.Comm): канал - управляемый объект хоста
    internal static int FreeLibrary(IntPtr hModule)
    {
        return 1;
    }

    //QueryPerformanceCounter в миллисекундах (RenteNex.Timer)
    private static readonly System.Diagnostics.Stopwatch FqTimer = System.Diagnostics.Stopwatch.StartNew();
    internal static double GetFqTime()
    {
        return FqTimer.Elapsed.TotalMilliseconds;
    }
}
