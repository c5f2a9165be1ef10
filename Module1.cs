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
        // AllocHGlobal does not zero memory, so the loop below is what makes the buffer start as
        // all zeros. Allocation failure throws OutOfMemoryException instead of returning null.
        byte* p = (byte*)Marshal.AllocHGlobal(size).ToPointer();
        for (int i = 0; i < size; i++)
            p[i] = 0;
        return p;
    }

    //operator delete
    internal static unsafe void delete(void* p)
    {
        // Deleting null is a no-op, as with C++ delete. Freeing the same pointer twice is not
        // guarded against.
        if (p != null)
            Marshal.FreeHGlobal(new IntPtr(p));
    }

    //протокол и канал связи теперь управляемые объекты: освобождать нечего
    internal static int FreeLibrary(int hModule)
    {
        // This always reports success (1), because there is no native handle to release.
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
        // The stopwatch starts when Module1 is first initialised, so only differences between two
        // readings are meaningful.
        return FqTimer.Elapsed.TotalMilliseconds;
    }
}

// Сканер сети WM-RNet (ScanWRMNet): освобождение модуля канала связи и текст хода сканирования
internal partial class Module1
{
    //модуль, загруженный ZALTETRABridge.ZALTETRA.Load: освобождается описатель и сам модуль
    internal static unsafe int FreeLibrary(HINSTANCE__* hModule)
    {
        // hModule must be a live GCHandle turned into a pointer. A zero or already freed handle
        // makes FromIntPtr throw, so each module can be released only once.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(hModule));
        (handle.Target as IDisposable)?.Dispose();
        // The handle is freed after Dispose, so the target stays reachable while it is being
        // disposed.
        handle.Free();
        return 1;
    }

    //ход опроса: i из count, строка таблицы n
    internal static string cm(int i, int count, int n)
    {
        // Integer division truncates, e.g. i=1 and count=3 gives 33%. A count of zero or less
        // reports 100% instead of dividing by zero.
        return string.Format("Выполнено {0}%, строка {1}", count > 0 ? i * 100 / count : 100, n);
    }
}
