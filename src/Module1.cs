/*
 * Reads, copies and tears down native objects through raw pointers and fixed byte offsets, and
 * every stored pointer is read or written as a 4-byte int. Getters either read a pointer held at
 * an offset or return the address of a member embedded at an offset. Assign helpers copy chosen
 * fields and return the target so calls can be chained. Vector-like structures keep begin and end
 * pointers in their first two words, so each count is the byte span divided by the element size.
 * Managed objects are reached from native memory through GCHandle values kept in a slot's first
 * word, which an Init helper fills, Get and Set use, and Free releases.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal static partial class Module1
{
    /// <summary>
    /// Copies the int at offset 0 and the doubles at offsets 8 and 16 field by field. Bytes 4 to 7
    /// are not copied, so target keeps whatever it had there.
    /// </summary>
    internal static unsafe ColorSpectra* CopyColorSpectra(ColorSpectra* target, ColorSpectra* source)
    {
        *(int*)target = *(int*)source;
        *(double*)((byte*)target + 8) = *(double*)((byte*)source + 8);
        *(double*)((byte*)target + 8 + 8) = *(double*)((byte*)source + 8 + 8);
        return target;
    }

    /// <summary>
    /// Reads the character pointer of source and passes it to SetAutoStringText for target. When
    /// source holds no string object, GetAutoStringText yields null, and that null is what gets
    /// passed on.
    /// </summary>
    internal static unsafe AutoString* AssignAutoString(AutoString* target, AutoString* source)
    {
        SetAutoStringText(target, GetAutoStringText(source), -1);
        return target;
    }

    /// <summary>
    /// A zero first word means no string object is attached, which is the same case in which
    /// GetAutoStringText returns null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsAutoStringEmpty(AutoString* text)
    {
        return *(int*)text == 0;
    }

    /// <summary>
    /// The first word holds the address of a separate string object, or zero when there is none,
    /// and zero gives null here.
    /// </summary>
    internal static unsafe sbyte* GetAutoStringText(AutoString* text)
    {
        int stored = *(int*)text;
        if (stored == 0)
        {
            return null;
        }
        // The characters start either inline at the string object's address or at a pointer stored
        // in its first word, and the word at offset 20 decides which.
        std.basic_string* value = (std.basic_string*)stored;
        sbyte* chars = (sbyte*)value;
        // If that word is 16 or more, the first word is followed as a pointer to the characters.
        // At 15 or less, the characters are read inline from the start of the object.
        if ((uint)*(int*)((byte*)value + 20) >= 16u)
        {
            chars = (sbyte*)*(int*)value;
        }
        return chars;
    }

    internal static unsafe void DestroyStringHolder(la* holder)
    {
        DestroyHeldString((std.rr*)holder);
    }

    /// <summary>
    /// The grid sits 8 bytes into the cube and its storage sits 12 bytes into the grid, so the
    /// storage freed here lies 20 bytes into the cube.
    /// </summary>
    internal static unsafe void DestroyGrid(DensityCube* cube)
    {
        Grid3D* grid = (Grid3D*)((byte*)cube + 8);
        FreeGridStorage((std.ph*)((byte*)grid + 12));
    }

    /// <summary>
    /// Frees only the storage embedded 12 bytes into the grid. The grid's own memory is not
    /// released here.
    /// </summary>
    internal static unsafe void DestroyGrid(Grid3D* grid)
    {
        FreeGridStorage((std.ph*)((byte*)grid + 12));
    }

    internal static unsafe void DestroyGrid(ln* grid)
    {
        FreeGridStorage((std.ph*)((byte*)grid + 12));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetSurfaceFirstFlag(IChem3DSurface* surface)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetSurfaceSecondFlag(IChem3DSurface* surface)
    {
        return false;
    }

    /// <summary>
    /// Reads the double stored at offset 88 of the surface.
    /// </summary>
    internal static unsafe double GetSurfaceValue(IChem3DSurface* surface)
    {
        return *(double*)((byte*)surface + 88);
    }

    internal static unsafe int GetSurfaceDefaultCount(IChem3DSurface* surface)
    {
        return 100;
    }

    internal static unsafe int GetSurfaceDefaultStep(IChem3DSurface* surface)
    {
        return 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSurfaceEnabled(Surface* surface)
    {
        return true;
    }

    /// <summary>
    /// Writes three consecutive doubles to offsets 184, 192 and 200, copied from the first 24 bytes
    /// of origin.
    /// </summary>
    internal static unsafe void SetSurfaceOrigin(Surface* surface, cs.lm* origin)
    {
        *(double*)((byte*)surface + 184) = *(double*)origin;
        *(double*)((byte*)surface + 184 + 8) = *(double*)((byte*)origin + 8);
        *(double*)((byte*)surface + 184 + 16) = *(double*)((byte*)origin + 16);
    }

    /// <summary>
    /// Writes three doubles to offsets 208 through 231, directly after the 24-byte origin block
    /// that SetSurfaceOrigin writes.
    /// </summary>
    internal static unsafe void SetSurfaceSize(Surface* surface, cs.lm* size)
    {
        *(double*)((byte*)surface + 208) = *(double*)size;
        *(double*)((byte*)surface + 208 + 8) = *(double*)((byte*)size + 8);
        *(double*)((byte*)surface + 208 + 16) = *(double*)((byte*)size + 16);
    }

    /// <summary>
    /// Uses the same layout as the other cube overload: the grid starts at offset 8 and its storage
    /// at offset 12 within the grid.
    /// </summary>
    internal static unsafe void DestroyGrid(SurfaceDensityCube* cube)
    {
        Grid3D* grid = (Grid3D*)((byte*)cube + 8);
        FreeGridStorage((std.ph*)((byte*)grid + 12));
    }

    /// <summary>
    /// True only when both words at offsets 232 and 236 are nonzero. One zero word is enough to
    /// give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasOrbitalData(OrbitalSurface* orbital)
    {
        return *(int*)((byte*)orbital + 232) != 0 && *(int*)((byte*)orbital + 236) != 0;
    }

    /// <summary>
    /// The cube vector keeps its begin pointer at offset 248 and its end pointer at 252, with
    /// 216-byte elements. For example, a span of 432 bytes gives a count of 2.
    /// </summary>
    internal static unsafe int GetOrbitalCubeCount(OrbitalSurface* orbital)
    {
        return (*(int*)((byte*)orbital + 248 + 4) - *(int*)((byte*)orbital + 248)) / 216;
    }

    /// <summary>
    /// Returns null for a negative index or for one at or past the count, instead of reading beyond
    /// the vector. With 2 cubes, index 1 gives begin plus 216 and index 2 gives null.
    /// </summary>
    internal static unsafe MODensityCube* GetOrbitalCube(OrbitalSurface* orbital, int index)
    {
        if (index >= 0)
        {
            std.bew* cubes = (std.bew*)((byte*)orbital + 248);
            if (index < (*(int*)((byte*)cubes + 4) - *(int*)cubes) / 216)
            {
                return (MODensityCube*)(index * 216 + *(int*)cubes);
            }
        }
        return null;
    }

    /// <summary>
    /// The current index is read from offset 244 and gets the same range check as GetOrbitalCube,
    /// so -1 or any out-of-range index gives null.
    /// </summary>
    internal static unsafe MODensityCube* GetCurrentOrbitalCube(OrbitalSurface* orbital)
    {
        int current = *(int*)((byte*)orbital + 244);
        if (current >= 0)
        {
            std.bew* cubes = (std.bew*)((byte*)orbital + 248);
            if (current < (*(int*)((byte*)cubes + 4) - *(int*)cubes) / 216)
            {
                return (MODensityCube*)(current * 216 + *(int*)cubes);
            }
        }
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasCurrentOrbitalCube(OrbitalSurface* orbital)
    {
        return GetCurrentOrbitalCube(orbital) != null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasCurrentOrbitalCubeConst(OrbitalSurface* orbital)
    {
        return GetCurrentOrbitalCube(orbital) != null;
    }

    internal static unsafe void DestroySurface(Surface* surface)
    {
        DestroyChem3DSurface((IChem3DSurface*)surface);
    }

    internal static unsafe void DestroyTree(lo* tree)
    {
        FreeTreeNodes((std.abz*)tree, (std.aca*)tree);
    }

    internal static unsafe void DestroyTree(std.lq* tree)
    {
        FreeTreeNodes((std.abz*)tree, (std.aca*)tree);
    }

    internal static unsafe BRAVIRADocument* GetDocument(BRAVIRAView* view)
    {
        return (BRAVIRADocument*)*(int*)((byte*)view + 128);
    }

    internal static unsafe BRAVIRADocument* GetDocumentConst(BRAVIRAView* view)
    {
        return (BRAVIRADocument*)*(int*)((byte*)view + 128);
    }

    [SpecialName]
    internal static unsafe GXNDX* AssignGridIndex(GXNDX* target, GXNDX* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        return target;
    }

    [SpecialName]
    internal static unsafe CGXBCurrencyEdit.tagSelData* AssignSelectionData(CGXBCurrencyEdit.tagSelData* target, CGXBCurrencyEdit.tagSelData* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        return target;
    }

    /// <summary>
    /// Copies only the word at offset 4, which is the value GetTimerResolution reads. The first
    /// word of target is left as it was.
    /// </summary>
    internal static unsafe csTimer* AssignTimer(csTimer* target, csTimer* source)
    {
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        return target;
    }

    internal static unsafe int GetTimerResolution(csTimer* timer)
    {
        return *(int*)((byte*)timer + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTimerSupported(csTimer* timer)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTimerCpuExpensive(csTimer* timer)
    {
        return false;
    }

    /// <summary>
    /// Copies the words at offsets 4 and 8 and the counting flag byte at offset 12. The first word
    /// of target is left unchanged.
    /// </summary>
    internal static unsafe csTimerCPUExpensive* AssignCpuTimer(csTimerCPUExpensive* target, csTimerCPUExpensive* source)
    {
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
        *(byte*)((byte*)target + 12) = *(byte*)((byte*)source + 12);
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCpuTimerCounting(csTimerCPUExpensive* timer)
    {
        return *(byte*)((byte*)timer + 12) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCpuTimerSupported(csTimerCPUExpensive* timer)
    {
        return true;
    }

    /// <summary>
    /// Subtracts the int stored at offset 16 from the current real-time clock in milliseconds. For
    /// example, a stored 5000 and a clock reading of 5250 give 250.
    /// </summary>
    internal static unsafe int GetElapsedMilliseconds(csTimeout_Base* timeout)
    {
        return (int)csGetRealTime_ms() - *(int*)((byte*)timeout + 16);
    }

    internal static unsafe csTimer* GetTimeoutTimer(csTimeout* timeout)
    {
        return (csTimer*)*(int*)((byte*)timeout + 36);
    }

    internal static unsafe csTimer* GetTimeoutTimerConst(csTimeout* timeout)
    {
        return (csTimer*)*(int*)((byte*)timeout + 36);
    }

    /// <summary>
    /// Returns the address of the string embedded at offset 4 rather than a copy of it, so the
    /// caller sees later changes and must not free it.
    /// </summary>
    internal static unsafe std.basic_string* GetAtomTypeName(C3DFFAtomType* atomType)
    {
        return (std.basic_string*)((byte*)atomType + 4);
    }

    internal static unsafe int GetAtomTypeFirstValue(C3DFFAtomType* atomType)
    {
        return *(int*)((byte*)atomType + 28);
    }

    internal static unsafe int GetAtomTypeSecondValue(C3DFFAtomType* atomType)
    {
        return *(int*)((byte*)atomType + 32);
    }

    internal static unsafe void SetGroupFlag(ModelGroup* group, [MarshalAs(UnmanagedType.U1)] bool flag)
    {
        *(bool*)((byte*)group + 204) = flag;
    }

    /// <summary>
    /// Returns the address of the bar embedded 4528 bytes into the panel. No pointer is read here,
    /// unlike the document getters.
    /// </summary>
    internal static unsafe CguiStructureBar* GetStructureBar(CguiStructureCDPanel* panel)
    {
        return (CguiStructureBar*)((byte*)panel + 4528);
    }

    [SpecialName]
    internal static unsafe c3dGetNextAtom.RECT2D* AssignRect2D(c3dGetNextAtom.RECT2D* target, c3dGetNextAtom.RECT2D* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
        *(int*)((byte*)target + 8) = *(int*)((byte*)source + 8);
        *(int*)((byte*)target + 12) = *(int*)((byte*)source + 12);
        return target;
    }

    [SpecialName]
    internal static unsafe MM2ArrayPoint3D.Point3d* AssignPoint3d(MM2ArrayPoint3D.Point3d* target, MM2ArrayPoint3D.Point3d* source)
    {
        *(int*)target = *(int*)source;
        return target;
    }

    /// <summary>
    /// Deletes the buffer whose pointer is held at offset 8, then zeroes that slot so the pointer
    /// is not kept after the memory is gone. The count at offset 4 is left as it was.
    /// </summary>
    internal static unsafe void FreePoints(MM2ArrayPoint3D* points)
    {
        delete((void*)*(int*)((byte*)points + 8));
        *(int*)((byte*)points + 8) = 0;
    }

    /// <summary>
    /// Frees any earlier buffer, records n at offset 4, and then allocates n times 3 doubles.
    /// </summary>
    internal static unsafe void AllocatePoints(MM2ArrayPoint3D* points, int n)
    {
        delete((void*)*(int*)((byte*)points + 8));
        *(int*)((byte*)points + 8) = 0;
        *(int*)((byte*)points + 4) = n;
        uint size;
        // For example, n = 10 gives count 30 and a size of 240 bytes, which is three 8-byte
        // doubles per point.
        uint count = (uint)(n * 3);
        // 536870911 is the largest count for which shifting left by three still fits in 32 bits.
        if (count <= 536870911u)
        {
            size = count << 3;
        }
        else
        {
            // Larger counts ask for the maximum size instead of a wrapped-around small size.
            size = uint.MaxValue;
        }
        *(int*)((byte*)points + 8) = (int)@new(size);
    }

    /// <summary>
    /// The list is embedded at offset 4 and returned by address, whereas GetSelectedObject reads a
    /// pointer stored at offset 12.
    /// </summary>
    internal static unsafe na* GetSelectionList(ModelSelectionState* state)
    {
        return (na*)((byte*)state + 4);
    }

    internal static unsafe ModelObject* GetSelectedObject(ModelSelectionState* state)
    {
        return (ModelObject*)*(int*)((byte*)state + 12);
    }

    internal static unsafe void DestroyList(na* list)
    {
        FreeListNodes((std.aao*)list, (std.aap*)list);
    }

    internal static unsafe void DestroyList(std.nb* list)
    {
        FreeListNodes((std.aao*)list, (std.aap*)list);
    }

    /// <summary>
    /// Only the address is stored at offset 5664. No copy is made and ownership does not change.
    /// </summary>
    internal static unsafe void SetLastSelectedObject(ViewableModel* model, ModelObject* lastSelectedObject)
    {
        *(int*)((byte*)model + 5664) = (int)lastSelectedObject;
    }

    [SpecialName]
    internal static unsafe C3XColorRGBA* AssignColorRGBA(C3XColorRGBA* target, C3XColorRGBA* source)
    {
        *(byte*)target = *(byte*)source;
        *(byte*)((byte*)target + 1) = *(byte*)((byte*)source + 1);
        *(byte*)((byte*)target + 2) = *(byte*)((byte*)source + 2);
        *(byte*)((byte*)target + 3) = *(byte*)((byte*)source + 3);
        return target;
    }

    internal static unsafe ExObject.ObjectType GetColorObjectType(ExColor* color)
    {
        return ExObject.ObjectType.Color;
    }

    /// <summary>
    /// Copies only the three bytes at offsets 16 to 18. The first 16 bytes of target are left
    /// untouched.
    /// </summary>
    internal static unsafe ExColor* AssignColor(ExColor* target, ExColor* source)
    {
        *(byte*)((byte*)target + 16) = *(byte*)((byte*)source + 16);
        *(byte*)((byte*)target + 17) = *(byte*)((byte*)source + 17);
        *(byte*)((byte*)target + 18) = *(byte*)((byte*)source + 18);
        return target;
    }

    internal static unsafe void DestroyColor(ExColor* color)
    {
        DestroyExObject((ExObject*)color);
    }

    internal static unsafe ExObject.ObjectType GetFontObjectType(ExFont* font)
    {
        return ExObject.ObjectType.Font;
    }

    internal static unsafe ExObject.ObjectType GetCDXPropObjectType(ExCDXProp* property)
    {
        return ExObject.ObjectType.CDXProp;
    }

    internal static unsafe ExMacroMol* GetMacroMol(C3XToMacroMol* converter)
    {
        return (ExMacroMol*)*(int*)((byte*)converter + 8);
    }

    internal static unsafe void DestroyIterator(std.nf* owner)
    {
        // The iterator is embedded 80 bytes into its owner. It is destroyed with
        // DestroyDerivedIterator and then handed to DestroyIteratorBase.
        std.nf* iterator = (std.nf*)((byte*)owner + 80);
        DestroyDerivedIterator(iterator);
        DestroyIteratorBase((std.vp*)iterator);
    }

    internal static unsafe void DestroyIterator(std.ng* owner)
    {
        // Same teardown as the other overload, but here the iterator is embedded 104 bytes into
        // its owner.
        std.ng* iterator = (std.ng*)((byte*)owner + 104);
        DestroyDerivedIterator(iterator);
        DestroyIteratorBase((std.vp*)iterator);
    }

    internal static unsafe void DestroyContainer(ni* container)
    {
        FreeContainerNodes((std.aah*)container, (std.aai*)container);
    }

    internal static unsafe void DestroyContainer(nj* container)
    {
        FreeContainerNodes((std.aaf*)container, (std.aag*)container);
    }

    internal static unsafe void DestroyContainer(std.nk* container)
    {
        FreeContainerNodes((std.aah*)container, (std.aai*)container);
    }

    internal static unsafe void DestroyContainer(std.nl* container)
    {
        FreeContainerNodes((std.aaf*)container, (std.aag*)container);
    }

    internal static unsafe void DestroyContainer(nm* container)
    {
        FreeContainerNodes((std.aaj*)container, (std.aak*)container);
    }

    internal static unsafe void DestroyContainer(std.nn* container)
    {
        FreeContainerNodes((std.aaj*)container, (std.aak*)container);
    }

    internal static unsafe void UpdateEditCommandUI(EditableModelView* view, CCmdUI* pCmdUI)
    {
    }

    /// <summary>
    /// Returns the pointer stored in the holder. Ownership stays with the holder, and
    /// DeleteActivateCheck later tears it down.
    /// </summary>
    internal static unsafe ActivateCheck* GetActivateCheck(std.no* holder)
    {
        return (ActivateCheck*)*(int*)holder;
    }

    internal static unsafe void DeleteActivateCheck(std.no* holder)
    {
        // The holder owns the check object. It is torn down with DestroyActivateCheck and then
        // freed as a 188-byte block, and nothing happens when the holder is empty.
        ActivateCheck* check = (ActivateCheck*)*(int*)holder;
        if (check != null)
        {
            DestroyActivateCheck(check);
            delete((void*)check, 188U);
        }
    }

    /// <summary>
    /// Stores the pointer without checking it. Whatever is stored here is what DeleteActivateCheck
    /// will later destroy and free as a 188-byte block.
    /// </summary>
    internal static unsafe std.no* InitActivateCheckHolder(std.no* holder, ActivateCheck* check)
    {
        *(int*)holder = (int)check;
        return holder;
    }

    [SecuritySafeCritical]
    internal static unsafe LanveTec.AutoDockUI GetAutoDockUI(AutoDockUIHandle* handle)
    {
        // The slot's first word holds a GCHandle value made by InitAutoDockUIHandle. A handle
        // created with a null target gives null here until SetAutoDockUI stores an object.
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (LanveTec.AutoDockUI)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe LanveTec.AutoDockUI GetAutoDockUIConst(AutoDockUIHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (LanveTec.AutoDockUI)gcHandle.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place, so the slot keeps the same handle value
    /// and no new handle is allocated.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe AutoDockUIHandle* SetAutoDockUI(AutoDockUIHandle* handle, LanveTec.AutoDockUI value)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Target = value;
        return handle;
    }

    /// <summary>
    /// Releases the handle and zeroes the slot. After this the slot no longer refers to a handle,
    /// so InitAutoDockUIHandle must run again before any further Get or Set.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeAutoDockUIHandle(AutoDockUIHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }

    /// <summary>
    /// Allocates a handle with a null target and stores its value in the slot's first word. This
    /// must run before any Get, Set or Free on the slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe AutoDockUIHandle* InitAutoDockUIHandle(AutoDockUIHandle* handle)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(int*)handle = (int)pointer.ToPointer();
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe LanveTec.AutoDockStatus GetAutoDockStatus(AutoDockStatusHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (LanveTec.AutoDockStatus)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe AutoDockStatusHandle* SetAutoDockStatus(AutoDockStatusHandle* handle, LanveTec.AutoDockStatus value)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Target = value;
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeAutoDockStatusHandle(AutoDockStatusHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe AutoDockStatusHandle* InitAutoDockStatusHandle(AutoDockStatusHandle* handle)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(int*)handle = (int)pointer.ToPointer();
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe System.Text.RegularExpressions.Regex GetRegex(RegexHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (System.Text.RegularExpressions.Regex)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeRegexHandle(RegexHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }

    /// <summary>
    /// Unlike the other Init helpers, this one allocates the handle with value as its target right
    /// away, so GetRegex can return it without a separate Set.
    /// </summary>
    internal static unsafe RegexHandle* InitRegexHandle(RegexHandle* handle, System.Text.RegularExpressions.Regex value)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(value);
        *(int*)handle = (int)pointer.ToPointer();
        return handle;
    }

    /// <summary>
    /// Compares the node addresses held in the first word of each iterator, so two iterators are
    /// equal only when they refer to the same node.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreIteratorsDifferent(std.ns* left, std.ns* right)
    {
        return *(int*)left != *(int*)right;
    }

    /// <summary>
    /// The element is stored 16 bytes into the node that the iterator refers to, and its address is
    /// returned.
    /// </summary>
    internal static unsafe ModelObject** GetIteratorValue(std.ns* iterator)
    {
        return (ModelObject**)(*(int*)iterator + 16);
    }

    [SecuritySafeCritical]
    internal static unsafe LanveTec.AD_General GetGeneralSettings(GeneralSettingsHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (LanveTec.AD_General)gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe GeneralSettingsHandle* SetGeneralSettings(GeneralSettingsHandle* handle, LanveTec.AD_General value)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Target = value;
        return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeGeneralSettingsHandle(GeneralSettingsHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe GeneralSettingsHandle* InitGeneralSettingsHandle(GeneralSettingsHandle* handle)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(int*)handle = (int)pointer.ToPointer();
        return handle;
    }

    internal static unsafe ModelFragment** GetFragmentAt(std.nu* vector, uint index)
    {
        // Elements are 4-byte pointers stored from the begin pointer. No bounds check is done, so
        // index must be below GetFragmentCount.
        return (ModelFragment**)((int)(index * 4u) + *(int*)vector);
    }

    /// <summary>
    /// The byte span between the end and begin pointers is shifted right by 2 to count 4-byte
    /// elements. For example, a span of 12 bytes gives 3.
    /// </summary>
    internal static unsafe uint GetFragmentCount(std.nu* vector)
    {
        return (uint)(*(int*)((byte*)vector + 4) - *(int*)vector >> 2);
    }

    internal static unsafe void DestroyVector(std.nu* vector)
    {
        FreeVectorStorage(vector);
    }

    /// <summary>
    /// Zeroes the begin, end and third word, so every count helper returns 0 for the vector until
    /// it is filled.
    /// </summary>
    internal static unsafe std.nu* InitVector(std.nu* vector)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        return vector;
    }

    internal static unsafe sbyte* GetAtlString(ATL.nw* text)
    {
        return (sbyte*)*(int*)text;
    }

    internal static unsafe void DestroyAtlString(ATL.nw* text)
    {
    }

    internal static unsafe ATL.nw* InitAtlString(ATL.nw* text, sbyte* chars)
    {
        *(int*)text = (int)chars;
        return text;
    }

    [SecuritySafeCritical]
    internal static unsafe AutoDockEventHandler GetEventHandler(EventHandlerHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (AutoDockEventHandler)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe EventHandlerHandle* SetEventHandler(EventHandlerHandle* handle, AutoDockEventHandler value)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Target = value;
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeEventHandlerHandle(EventHandlerHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe EventHandlerHandle* InitEventHandlerHandle(EventHandlerHandle* handle)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(int*)handle = (int)pointer.ToPointer();
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe LanveTec.AutoDockResults GetAutoDockResults(AutoDockResultsHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (LanveTec.AutoDockResults)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe LanveTec.AutoDockResults GetAutoDockResultsConst(AutoDockResultsHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (LanveTec.AutoDockResults)gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe AutoDockResultsHandle* SetAutoDockResults(AutoDockResultsHandle* handle, LanveTec.AutoDockResults value)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Target = value;
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeAutoDockResultsHandle(AutoDockResultsHandle* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe AutoDockResultsHandle* InitAutoDockResultsHandle(AutoDockResultsHandle* handle)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(int*)handle = (int)pointer.ToPointer();
        return handle;
    }

    internal static unsafe nh* InitDocumentPointer(nh* holder, C3XDocument* ptr)
    {
        *(int*)holder = (int)ptr;
        return holder;
    }

    internal static unsafe C3XDocument* GetDocumentPointer(std.nz* holder)
    {
        return (C3XDocument*)*(int*)holder;
    }

    internal static unsafe C3XDocument* GetDocumentPointerConst(std.nz* holder)
    {
        return (C3XDocument*)*(int*)holder;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsIteratorValid(std.ng* iterator)
    {
        return *(int*)((byte*)iterator + 80) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ContainsAtom(oa* atoms, Atom* atom)
    {
        return CollectionContainsAtom((aby*)((byte*)atoms + 60), atom);
    }

    internal static unsafe void ClearAtoms(oa* atoms)
    {
        ClearAtomCollection((std.agz*)((byte*)atoms + 60));
    }

    internal static unsafe ValType.Type GetValueType(NamedValue* value)
    {
        return (ValType.Type)(*(int*)((byte*)value + 56));
    }

    /// <summary>
    /// Hands the buffer to the caller and clears the slot, so a later FreeBuffer on this slot no
    /// longer refers to the handed-out memory.
    /// </summary>
    internal static unsafe sbyte* ReleaseBuffer(msclr.interop.details.char_buffer* buffer)
    {
        int data = *(int*)buffer;
        *(int*)buffer = 0;
        return (sbyte*)data;
    }

    internal static unsafe sbyte* GetBuffer(msclr.interop.details.char_buffer* buffer)
    {
        return (sbyte*)*(int*)buffer;
    }

    internal static unsafe void FreeBuffer(msclr.interop.details.char_buffer* buffer)
    {
        delete((void*)*(int*)buffer);
    }

    /// <summary>
    /// Stores the new allocation in the first word without freeing an earlier buffer held there.
    /// </summary>
    internal static unsafe msclr.interop.details.char_buffer* AllocateBuffer(msclr.interop.details.char_buffer* buffer, uint size)
    {
        *(int*)buffer = (int)@new(size);
        return buffer;
    }

    internal static unsafe void DestroyContainer(std.of* container)
    {
        FreeContainerNodes((std.aaf*)container, (std.aag*)container);
    }

    internal static unsafe void DestroyContainer(std.og* container)
    {
        FreeContainerNodes((std.aah*)container, (std.aai*)container);
    }

    internal static unsafe void DestroyContainer(std.oh* container)
    {
        FreeContainerNodes((std.aaj*)container, (std.aak*)container);
    }

    internal static unsafe void DestroyVector(std.oi* vector)
    {
        FreeVectorStorage(vector);
    }

    internal static unsafe ExMacroMol* GetMacroMolPointer(std.oj* holder)
    {
        return (ExMacroMol*)*(int*)holder;
    }

    internal static unsafe nd* InitNullPointer(nd* holder)
    {
        *(int*)holder = 0;
        return holder;
    }

    internal static unsafe nc* InitNullPointer(nc* holder)
    {
        *(int*)holder = 0;
        return holder;
    }

    internal static unsafe NamedValue* ReplaceValue(NamedValueList* values, ValType.Type type, std.basic_string* name, std.basic_string* source)
    {
        // Any existing entry with the same name and source is removed before a new one is added,
        // so at most one such entry remains. The result is null when AddValue creates nothing,
        // and the old entry is gone in that case too.
        NamedValue* existing = FindValue(values, name, source);
        if (existing != null)
        {
            RemoveValue(values, existing);
        }
        // AddValue is given only the type. The name and source are copied in afterwards, and only
        // when an entry was created.
        NamedValue* created = AddValue(values, type);
        if (created != null)
        {
            SetValueName(created, name);
            SetValueSource(created, source);
        }
        return created;
    }

    internal static unsafe void DestroyVector(std.ou* vector)
    {
        FreeVectorStorage(vector);
    }

    internal static unsafe std.ou* InitVector(std.ou* vector)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        return vector;
    }

    internal static unsafe void DestroyList(std.fx* list)
    {
        FreeListNodes((std.aao*)list, (std.aap*)list);
    }

    /// <summary>
    /// Both words are zeroed before the head node is allocated. The stored head then becomes the
    /// first word, while the word at offset 4 stays 0.
    /// </summary>
    internal static unsafe na* InitList(na* list)
    {
        *(int*)list = 0;
        *(int*)((byte*)list + 4) = 0;
        *(int*)list = (int)AllocateListHead((std.aap*)list);
        return list;
    }

    /// <summary>
    /// Copies the list's first word into the iterator and returns that same iterator, so the result
    /// can be used inline.
    /// </summary>
    internal static unsafe std.ns* GetBeginIterator(mo* list, std.ns* iterator)
    {
        *(int*)iterator = *(int*)list;
        return iterator;
    }

    /// <summary>
    /// Reads the count stored at offset 4. The nodes are not walked.
    /// </summary>
    internal static unsafe uint GetListSize(mo* list)
    {
        return (uint)(*(int*)((byte*)list + 4));
    }

    /// <summary>
    /// Adds the 64-bit values at offsets 0 and 8. For example, 100 at offset 0 and 4 at offset 8
    /// give 104.
    /// </summary>
    internal static unsafe long GetPosition(std.ed* position)
    {
        return *(long*)((byte*)position + 8) + *(long*)position;
    }

    internal static unsafe void DestroyVector(std.ls* vector)
    {
        FreeVectorStorage(vector);
    }

    internal static unsafe ModelObject** GetObjectAt(std.qt* vector, uint index)
    {
        return (ModelObject**)((int)(index * 4u) + *(int*)vector);
    }

    internal static unsafe uint GetObjectCount(std.qt* vector)
    {
        return (uint)(*(int*)((byte*)vector + 4) - *(int*)vector >> 2);
    }

    internal static unsafe void DestroyVector(std.qt* vector)
    {
        FreeVectorStorage(vector);
    }

    internal static unsafe std.qt* InitVector(std.qt* vector)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        return vector;
    }

    internal static unsafe std.qu* GetSelf(std.qu* value)
    {
        return value;
    }

    /// <summary>
    /// Elements are 216 bytes wide and index is not checked, unlike GetOrbitalCube. Index 2 yields
    /// begin plus 432.
    /// </summary>
    internal static unsafe MODensityCube* GetCubeAt(std.qy* vector, uint index)
    {
        return (MODensityCube*)((int)(index * 216u) + *(int*)vector);
    }

    internal static unsafe uint GetCubeCount(std.qy* vector)
    {
        // The byte span is divided by 216. For example, a span of 648 bytes gives 3 cubes.
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 216);
    }

    internal static unsafe void DestroyVector(std.qy* vector)
    {
        FreeVectorStorage(vector);
    }

    internal static unsafe std.qy* InitVector(std.qy* vector)
    {
        *(int*)vector = 0;
        *(int*)((byte*)vector + 4) = 0;
        *(int*)((byte*)vector + 8) = 0;
        return vector;
    }

    internal static unsafe void DestroyTree(std.ra* tree)
    {
        FreeTreeNodes((std.abz*)tree, (std.aca*)tree);
    }

    internal static unsafe la* InitNullPointer(la* holder)
    {
        *(int*)holder = 0;
        return holder;
    }

    internal static unsafe std.basic_string* GetHeldString(std.rr* holder)
    {
        return (std.basic_string*)*(int*)holder;
    }

    internal static unsafe std.basic_string* GetHeldStringConst(std.rr* holder)
    {
        return (std.basic_string*)*(int*)holder;
    }

    internal static unsafe void* GetDoubleValuePointer(DoubleValue* value)
    {
        return (void*)((byte*)value + 8);
    }

    /// <summary>
    /// The double payload sits at offset 8. CopyDouble gets the payload and the output pointer, and
    /// its result is returned as is.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetDoubleValue(DoubleValue* value, double* v)
    {
        return CopyDouble((double*)((byte*)value + 8), v);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ParseDoubleValue(DoubleValue* value, std.basic_string* s)
    {
        return ParseDouble(s, (double*)((byte*)value + 8));
    }

    internal static unsafe void* GetBoolValuePointer(BoolValue* value)
    {
        return (void*)((byte*)value + 8);
    }

    /// <summary>
    /// The payload at offset 8 is a bool, and CopyBoolAsDouble writes it into the double output.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetBoolValue(BoolValue* value, double* v)
    {
        return CopyBoolAsDouble((bool*)((byte*)value + 8), v);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ParseBoolValue(BoolValue* value, std.basic_string* s)
    {
        return ParseBool(s, (bool*)((byte*)value + 8));
    }

    internal static unsafe std.kz* GetBondStereoAt(std.se* vector, uint index)
    {
        // Elements are 28 bytes wide, and index is not checked against GetBondStereoCount.
        return (std.kz*)((int)(index * 28u) + *(int*)vector);
    }

    /// <summary>
    /// Uses the same 28-byte arithmetic as GetBondStereoAt, and is likewise unchecked.
    /// </summary>
    internal static unsafe std.kz* GetBondStereoAtConst(std.se* vector, uint index)
    {
        return (std.kz*)((int)(index * 28u) + *(int*)vector);
    }

    /// <summary>
    /// For example, a span of 84 bytes between end and begin gives 3 entries.
    /// </summary>
    internal static unsafe uint GetBondStereoCount(std.se* vector)
    {
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 28);
    }

    /// <summary>
    /// Appending is handed to AppendBondStereo, which may move the storage, so addresses from
    /// GetBondStereoAt taken before the call should not be relied on afterwards.
    /// </summary>
    internal static unsafe void AddBondStereo(std.se* vector, std.kz* value)
    {
        AppendBondStereo(vector, value);
    }
}
