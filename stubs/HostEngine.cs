// Stand-in for the native host engine's functions that Module1 calls. The host is a 32-bit
// program and Module1 keeps its pointers in 32-bit ints, so this stand-in hands out memory from
// one anonymous mapping placed below 4 GiB. Each function does only the small thing its call
// site in Module1 needs, on the layouts that Module1 reads:
//   std.basic_string: characters inline at 0 below a capacity of 16, else a pointer at 0; the
//     length at 16 and the capacity at 20.
//   vectors: begin, end and capacity pointers at 0, 4 and 8.
//   lists, trees and containers: the head node pointer at 0 and the size at 4.
//   NamedValue: name string at 0, source string at 24, value type at 56.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

internal static partial class Module1
{
    private const uint ArenaSize = 256u << 20;
    private static uint arenaNext;
    private static uint arenaEnd;
    private static readonly Dictionary<uint, uint> liveBlocks = new Dictionary<uint, uint>();
    private static readonly List<KeyValuePair<uint, uint>> freeBlocks = new List<KeyValuePair<uint, uint>>();

    [DllImport("libc")]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    // operator new: throws OutOfMemoryException, as the host's allocator throws, when the
    // request does not fit.
    internal static unsafe void* @new(uint size)
    {
        lock (liveBlocks)
        {
            if (arenaEnd == 0)
            {
                // Read and write, private and anonymous, at a hint of 512 MiB.
                long start = (long)mmap(new IntPtr(0x20000000), new UIntPtr(ArenaSize), 3, 0x22, -1, IntPtr.Zero);
                if (start <= 0 || start + ArenaSize > uint.MaxValue)
                {
                    throw new OutOfMemoryException("no host memory below 4 GiB");
                }
                arenaNext = (uint)start;
                arenaEnd = (uint)start + ArenaSize;
            }
            ulong need = ((ulong)size + 7) & ~7ul;
            uint block = 0;
            int reuse = freeBlocks.FindIndex(b => b.Value >= need);
            if (reuse >= 0)
            {
                block = freeBlocks[reuse].Key;
                need = freeBlocks[reuse].Value;
                freeBlocks.RemoveAt(reuse);
            }
            else if (need <= arenaEnd - arenaNext)
            {
                block = arenaNext;
                arenaNext += (uint)need;
            }
            else
            {
                throw new OutOfMemoryException();
            }
            liveBlocks[block] = (uint)need;
            // Every block is zero-filled before it is returned, including reused freed blocks.
            // This differs from C++ operator new, which leaves new memory uninitialised, so
            // callers here may find fields already zero where the host's allocator would leave
            // whatever bytes were there.
            for (uint i = 0; i < need; i++)
            {
                *(byte*)(block + i) = 0;
            }
            return (void*)block;
        }
    }

    // operator delete: null and blocks not handed out by new are ignored.
    internal static unsafe void delete(void* block)
    {
        lock (liveBlocks)
        {
            uint size;
            if (liveBlocks.TryGetValue((uint)block, out size))
            {
                liveBlocks.Remove((uint)block);
                freeBlocks.Add(new KeyValuePair<uint, uint>((uint)block, size));
            }
        }
    }

    internal static unsafe void delete(void* block, uint size)
    {
        delete(block);
    }

    internal static long csGetRealTime_ms()
    {
        return Stopwatch.GetTimestamp() * 1000 / Stopwatch.Frequency;
    }

    private static unsafe sbyte* StringText(std.basic_string* value)
    {
        int holder = (int)value;
        return GetAutoStringText((AutoString*)&holder);
    }

    private static unsafe void FreeStringBuffer(std.basic_string* value)
    {
        if (*(int*)((byte*)value + 20) >= 16)
        {
            delete((void*)*(int*)value);
        }
    }

    private static unsafe void AssignString(std.basic_string* value, sbyte* text, int length)
    {
        FreeStringBuffer(value);
        if (length < 0)
        {
            length = 0;
            while (text[length] != 0)
            {
                length++;
            }
        }
        sbyte* chars = (sbyte*)value;
        *(int*)((byte*)value + 20) = 15;
        if (length >= 16)
        {
            chars = (sbyte*)@new((uint)length + 1);
            *(int*)value = (int)chars;
            *(int*)((byte*)value + 20) = length;
        }
        for (int i = 0; i < length; i++)
        {
            chars[i] = text[i];
        }
        chars[length] = 0;
        *(int*)((byte*)value + 16) = length;
    }

    private static unsafe void ReleaseString(std.basic_string* value)
    {
        if (value != null)
        {
            FreeStringBuffer(value);
            delete(value);
        }
    }

    private static unsafe bool SameString(std.basic_string* left, std.basic_string* right)
    {
        return new string(StringText(left)) == new string(StringText(right));
    }

    // Assigns text to an AutoString; null text leaves it empty.
    internal static unsafe void SetAutoStringText(AutoString* target, sbyte* text, int length)
    {
        std.basic_string* value = (std.basic_string*)*(int*)target;
        if (text == null)
        {
            ReleaseString(value);
            *(int*)target = 0;
            return;
        }
        if (value == null)
        {
            value = (std.basic_string*)@new(24);
            *(int*)target = (int)value;
        }
        AssignString(value, text, length);
    }

    internal static unsafe void DestroyHeldString(std.rr* holder)
    {
        ReleaseString((std.basic_string*)*(int*)holder);
        *(int*)holder = 0;
    }

    private static unsafe void ReleaseVector(void* vector)
    {
        delete((void*)*(int*)vector);
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
    }

    private static unsafe void ReleaseNodes(void* owner)
    {
        // List nodes hold the next node at 0; the walk ends back at the head.
        int head = *(int*)owner;
        for (int node = head == 0 ? 0 : *(int*)head; node != 0 && node != head;)
        {
            int next = *(int*)node;
            delete((void*)node);
            node = next;
        }
        delete((void*)head);
        *(int*)owner = 0;
        *(int*)((byte*)owner + 4) = 0;
    }

    private static unsafe void AppendElement(void* vector, void* element, int size)
    {
        int begin = *(int*)vector, end = *(int*)((byte*)vector + 4);
        if (end + size > *(int*)((byte*)vector + 8))
        {
            int capacity = Math.Max(2 * (end - begin), 4 * size);
            int grown = (int)@new((uint)capacity);
            Buffer.MemoryCopy((void*)begin, (void*)grown, capacity, end - begin);
            delete((void*)begin);
            end = grown + end - begin;
            *(int*)vector = grown;
            *(int*)((byte*)vector + 8) = grown + capacity;
        }
        Buffer.MemoryCopy(element, (void*)end, size, size);
        *(int*)((byte*)vector + 4) = end + size;
    }

    internal static unsafe void FreeGridStorage(std.ph* vector) { ReleaseVector(vector); }
    internal static unsafe void FreeVectorStorage(std.nu* vector) { ReleaseVector(vector); }
    internal static unsafe void FreeVectorStorage(std.oi* vector) { ReleaseVector(vector); }
    internal static unsafe void FreeVectorStorage(std.ou* vector) { ReleaseVector(vector); }
    internal static unsafe void FreeVectorStorage(std.ls* vector) { ReleaseVector(vector); }
    internal static unsafe void FreeVectorStorage(std.qt* vector) { ReleaseVector(vector); }
    internal static unsafe void FreeVectorStorage(std.qy* vector) { ReleaseVector(vector); }
    internal static unsafe void FreeTreeNodes(std.abz* tree, std.aca* head) { ReleaseNodes(tree); }
    internal static unsafe void FreeListNodes(std.aao* list, std.aap* head) { ReleaseNodes(list); }
    internal static unsafe void FreeContainerNodes(std.aaf* container, std.aag* head) { ReleaseNodes(container); }
    internal static unsafe void FreeContainerNodes(std.aah* container, std.aai* head) { ReleaseNodes(container); }
    internal static unsafe void FreeContainerNodes(std.aaj* container, std.aak* head) { ReleaseNodes(container); }

    // Destructors of objects that hold nothing the stand-in allocated.
    internal static unsafe void DestroyChem3DSurface(IChem3DSurface* surface) { }
    internal static unsafe void DestroyExObject(ExObject* value) { }
    internal static unsafe void DestroyActivateCheck(ActivateCheck* check) { }
    internal static unsafe void DestroyDerivedIterator(std.nf* iterator) { }
    internal static unsafe void DestroyDerivedIterator(std.ng* iterator) { }
    internal static unsafe void DestroyIteratorBase(std.vp* iterator) { }

    // A list's head node links to itself.
    internal static unsafe void* AllocateListHead(std.aap* list)
    {
        int* head = (int*)@new(8);
        head[0] = head[1] = (int)head;
        return head;
    }

    internal static unsafe void AppendBondStereo(std.se* vector, std.kz* value)
    {
        AppendElement(vector, value, 28);
    }

    // The atom collection is a vector of atom pointers.
    internal static unsafe bool CollectionContainsAtom(aby* atoms, Atom* atom)
    {
        for (int* at = (int*)*(int*)atoms; at < (int*)*(int*)((byte*)atoms + 4); at++)
        {
            if (*at == (int)atom)
            {
                return true;
            }
        }
        return false;
    }

    internal static unsafe void ClearAtomCollection(std.agz* atoms)
    {
        *(int*)((byte*)atoms + 4) = *(int*)atoms;
    }

    // The values are a vector of NamedValue pointers.
    internal static unsafe NamedValue* AddValue(NamedValueList* values, ValType.Type type)
    {
        NamedValue* value = (NamedValue*)@new(60);
        *(int*)((byte*)value + 20) = 15;
        *(int*)((byte*)value + 44) = 15;
        *(int*)((byte*)value + 56) = (int)type;
        AppendElement(values, &value, 4);
        return value;
    }

    internal static unsafe NamedValue* FindValue(NamedValueList* values, std.basic_string* name, std.basic_string* source)
    {
        for (int* at = (int*)*(int*)values; at < (int*)*(int*)((byte*)values + 4); at++)
        {
            if (SameString((std.basic_string*)*at, name) && SameString((std.basic_string*)(*at + 24), source))
            {
                return (NamedValue*)*at;
            }
        }
        return null;
    }

    internal static unsafe void RemoveValue(NamedValueList* values, NamedValue* value)
    {
        int* end = (int*)*(int*)((byte*)values + 4);
        for (int* at = (int*)*(int*)values; at < end; at++)
        {
            if (*at == (int)value)
            {
                Buffer.MemoryCopy(at + 1, at, (end - at) * 4, (end - at - 1) * 4);
                *(int*)((byte*)values + 4) -= 4;
                FreeStringBuffer((std.basic_string*)value);
                FreeStringBuffer((std.basic_string*)((byte*)value + 24));
                delete(value);
                return;
            }
        }
    }

    internal static unsafe void SetValueName(NamedValue* value, std.basic_string* name)
    {
        AssignString((std.basic_string*)value, StringText(name), -1);
    }

    internal static unsafe void SetValueSource(NamedValue* value, std.basic_string* source)
    {
        AssignString((std.basic_string*)((byte*)value + 24), StringText(source), -1);
    }

    internal static unsafe bool ParseDouble(std.basic_string* text, double* value)
    {
        return double.TryParse(new string(StringText(text)), NumberStyles.Float, CultureInfo.InvariantCulture, out *value);
    }

    internal static unsafe bool CopyDouble(double* stored, double* value)
    {
        *value = *stored;
        return true;
    }

    internal static unsafe bool ParseBool(std.basic_string* text, bool* flag)
    {
        string s = new string(StringText(text)).Trim();
        if (s == "1" || s == "0")
        {
            *flag = s == "1";
            return true;
        }
        return bool.TryParse(s, out *flag);
    }

    internal static unsafe bool CopyBoolAsDouble(bool* stored, double* value)
    {
        *value = *stored ? 1.0 : 0.0;
        return true;
    }
}
