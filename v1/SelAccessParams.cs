namespace v1;

using System.Runtime.InteropServices;

// Параметры селективного доступа DLMS (выборка записей профиля по номерам):
// +0 селектор доступа (2 - по записям), +48/+52 первая/последняя запись, +56/+58 номера значений.
[StructLayout(LayoutKind.Explicit, Size = 60)]
internal struct SelAccessParams
{
    /// <summary>
    /// Explicit offsets with Size = 60 fix the layout. Bytes 1..47 are not covered by any field.
    /// </summary>
    [FieldOffset(0)] public sbyte AccessSelector;
    [FieldOffset(48)] public int FromEntry;
    [FieldOffset(52)] public int ToEntry;
    [FieldOffset(56)] public ushort FromValue;
    [FieldOffset(58)] public ushort ToValue;
}
