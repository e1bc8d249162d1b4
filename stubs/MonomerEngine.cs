// Stand-in for the host engine's monomer template and the native vector of them that the
// presenter hands to the dialog. The engine itself is not rebuilt: a monomer here is only its
// fields, kept in unmanaged memory as the engine keeps it.
using System;
using System.Runtime.InteropServices;

internal unsafe struct cceMonomerTemplate
{
    private const int FieldLength = 64;
    private fixed char library[FieldLength];
    private fixed char polymerType[FieldLength];
    private fixed char symbol[FieldLength];
    private fixed char name[FieldLength];
    private fixed char analog[FieldLength];
    private fixed char type[FieldLength];
    public int Version;
    public bool Deprecated;

    public string Library { get { fixed (char* p = library) return new string(p); } set { fixed (char* p = library) Write(p, value); } }
    public string PolymerType { get { fixed (char* p = polymerType) return new string(p); } set { fixed (char* p = polymerType) Write(p, value); } }
    public string Symbol { get { fixed (char* p = symbol) return new string(p); } set { fixed (char* p = symbol) Write(p, value); } }
    public string Name { get { fixed (char* p = name) return new string(p); } set { fixed (char* p = name) Write(p, value); } }
    public string Analog { get { fixed (char* p = analog) return new string(p); } set { fixed (char* p = analog) Write(p, value); } }
    public string Type { get { fixed (char* p = type) return new string(p); } set { fixed (char* p = type) Write(p, value); } }

    private static void Write(char* field, string value)
    {
        int length = Math.Min(value.Length, FieldLength - 1);
        for (int i = 0; i < length; i++)
        {
            field[i] = value[i];
        }
        field[length] = '\0';
    }

    /// <summary>
    /// A new monomer with every field empty.
    /// </summary>
    public static cceMonomerTemplate* Create()
    {
        cceMonomerTemplate* monomer = (cceMonomerTemplate*)Marshal.AllocHGlobal(sizeof(cceMonomerTemplate));
        *monomer = default(cceMonomerTemplate);
        return monomer;
    }

    public static void Destroy(cceMonomerTemplate* monomer)
    {
        Marshal.FreeHGlobal((IntPtr)monomer);
    }
}

namespace NativeInterop
{
    internal unsafe struct MonomerTemplateVector
    {
        public cceMonomerTemplate** Begin;
        public cceMonomerTemplate** End;

        public int Count
        {
            get { return (int)(End - Begin); }
        }
    }
}
