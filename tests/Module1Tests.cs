/*
 * Exercises Module1's native-layout accessors by taking raw blocks from Module1.@new, writing
 * fields at fixed byte offsets and checking what the accessors report. Helpers build AutoString
 * and std.basic_string inputs from managed text, and each test then drives one structure through
 * its lifecycle. Pointers are handled as 32-bit ints throughout. Several tests prove that a block
 * was released by requesting another block of the same size and expecting the freed address back.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Module1's accessors on host objects built in the host stand-in's memory, below 4 GiB.
/// </summary>
public unsafe class Module1Tests
{
    private static byte* New(uint size)
    {
        return (byte*)Module1.@new(size);
    }

    private static AutoString* Text(string text)
    {
        // An AutoString is one 4-byte word, and String below reads that word as the address of a
        // std.basic_string.
        AutoString* value = (AutoString*)New(4);
        // The bytes are NUL-terminated and pinned only for this call, so later reads depend on
        // SetAutoStringText keeping its own copy; -1 is passed as the length.
        fixed (byte* chars = Encoding.ASCII.GetBytes(text + "\0"))
        {
            Module1.SetAutoStringText(value, (sbyte*)chars, -1);
        }
        return value;
    }

    private static std.basic_string* String(string text)
    {
        // Unwraps the AutoString's first word into the basic_string it points at; the 4-byte
        // wrapper is never released.
        return (std.basic_string*)*(int*)Text(text);
    }

    [Fact]
    public void AutoStringTextIsNoneInlineOrBehindThePointer()
    {
        AutoString* empty = (AutoString*)New(4);
        Assert.True(Module1.IsAutoStringEmpty(empty));
        // A fresh zeroed holder yields a null text pointer, not an empty string.
        Assert.True(Module1.GetAutoStringText(empty) == null);
        AutoString* inline = Text("fifteen chars..");
        // Fifteen characters fit inside the basic_string, so the text address equals the string's
        // own address; sixteen do not, and the text lives elsewhere.
        Assert.Equal(*(int*)inline, (int)Module1.GetAutoStringText(inline));
        AutoString* behind = Text("sixteen chars...");
        Assert.NotEqual(*(int*)behind, (int)Module1.GetAutoStringText(behind));
        AutoString* copy = (AutoString*)New(4);
        // Assigning copies the text from a long or an inline source, and assigning from an empty
        // one leaves the target empty again.
        Module1.AssignAutoString(copy, behind);
        Assert.Equal("sixteen chars...", new string(Module1.GetAutoStringText(copy)));
        Module1.AssignAutoString(copy, inline);
        Assert.Equal("fifteen chars..", new string(Module1.GetAutoStringText(copy)));
        Module1.AssignAutoString(copy, empty);
        Assert.True(Module1.IsAutoStringEmpty(copy));
    }

    [Fact]
    public void OrbitalCubesAreCountedAndIndexedWithinBounds()
    {
        OrbitalSurface* orbital = (OrbitalSurface*)New(256);
        // Three cubes of 216 bytes each; offsets 248 and 252 hold the begin and end addresses of
        // the cube array.
        int cubes = (int)New(3 * 216);
        *(int*)((byte*)orbital + 248) = cubes;
        *(int*)((byte*)orbital + 252) = cubes + 3 * 216;
        // The count is (end - begin) / 216, here 648 / 216 = 3; index 2 gives begin + 432, while 3
        // and -1 fall outside and give null.
        Assert.Equal(3, Module1.GetOrbitalCubeCount(orbital));
        Assert.Equal(cubes + 2 * 216, (int)Module1.GetOrbitalCube(orbital, 2));
        Assert.True(Module1.GetOrbitalCube(orbital, 3) == null);
        Assert.True(Module1.GetOrbitalCube(orbital, -1) == null);
        *(int*)((byte*)orbital + 244) = 1;
        Assert.Equal(cubes + 216, (int)Module1.GetCurrentOrbitalCube(orbital));
        Assert.True(Module1.HasCurrentOrbitalCube(orbital));
        *(int*)((byte*)orbital + 244) = 3;
        Assert.False(Module1.HasCurrentOrbitalCubeConst(orbital));
        Assert.False(Module1.HasOrbitalData(orbital));
    }

    [Fact]
    public void PointsAreReleasedAndAHugeCountSaturatesAndThrows()
    {
        MM2ArrayPoint3D* points = (MM2ArrayPoint3D*)New(12);
        // Offset 8 holds the buffer and offset 4 the count; 10 points fill 240 bytes, 24 per
        // point.
        Module1.AllocatePoints(points, 10);
        int buffer = *(int*)((byte*)points + 8);
        Assert.NotEqual(0, buffer);
        Module1.FreePoints(points);
        Assert.Equal(0, *(int*)((byte*)points + 8));
        // Getting the same address back from a 240-byte request shows that FreePoints released the
        // buffer.
        Assert.Equal(buffer, (int)New(240));
        Module1.AllocatePoints(points, 10);
        // 2^29 points at 24 bytes each is 12,884,901,888 bytes, beyond 32 bits; the size saturates
        // and the allocation throws, the earlier buffer has already been released, and the
        // requested count is still stored.
        Assert.Throws<OutOfMemoryException>(() => Module1.AllocatePoints(points, 1 << 29));
        Assert.Equal(0, *(int*)((byte*)points + 8));
        Assert.Equal(1 << 29, *(int*)((byte*)points + 4));
    }

    [Fact]
    public void ElapsedMillisecondsFollowTheRealClock()
    {
        csTimeout_Base* timeout = (csTimeout_Base*)New(20);
        *(int*)((byte*)timeout + 16) = (int)Module1.csGetRealTime_ms();
        Thread.Sleep(120);
        // The upper bound leaves room for the thread oversleeping.
        Assert.InRange(Module1.GetElapsedMilliseconds(timeout), 120, 2000);
    }

    [Fact]
    public void HandleHoldersKeepTheirHandleUntilFreed()
    {
        AutoDockUIHandle* holder = (AutoDockUIHandle*)New(4);
        Module1.InitAutoDockUIHandle(holder);
        // Init fills the holder's one word with a handle; setting an object leaves that word
        // unchanged, and freeing clears it.
        int handle = *(int*)holder;
        Assert.Null(Module1.GetAutoDockUI(holder));
        LanveTec.AutoDockUI ui = new LanveTec.AutoDockUI();
        Module1.SetAutoDockUI(holder, ui);
        Assert.Same(ui, Module1.GetAutoDockUIConst(holder));
        Assert.Equal(handle, *(int*)holder);
        Module1.FreeAutoDockUIHandle(holder);
        Assert.Equal(0, *(int*)holder);
        RegexHandle* regexHolder = (RegexHandle*)New(4);
        Regex regex = new Regex("a+");
        // A regex holder is bound to its object at creation rather than set later.
        Module1.InitRegexHandle(regexHolder, regex);
        Assert.Same(regex, Module1.GetRegex(regexHolder));
        Module1.FreeRegexHandle(regexHolder);
        Assert.Equal(0, *(int*)regexHolder);
    }

    [Fact]
    public void ReplaceValueLeavesOneEntryPerNameAndSource()
    {
        NamedValueList* values = (NamedValueList*)New(12);
        // Entries are keyed by name and source, so the second call replaces the first and keeps
        // one 4-byte slot between begin (offset 0) and end (offset 4).
        Module1.ReplaceValue(values, (ValType.Type)1, String("width"), String("user"));
        NamedValue* replaced = Module1.ReplaceValue(values, (ValType.Type)2, String("width"), String("user"));
        Assert.Equal(4, *(int*)((byte*)values + 4) - *(int*)values);
        Assert.Equal((ValType.Type)2, Module1.GetValueType(replaced));
        // The entry starts with its name as a NUL-terminated string.
        Assert.Equal("width", new string((sbyte*)replaced));
        // A different source for the same name adds a second slot, making the span 8 bytes.
        Module1.ReplaceValue(values, (ValType.Type)1, String("width"), String("a much longer source name"));
        Assert.Equal(8, *(int*)((byte*)values + 4) - *(int*)values);
    }

    [Fact]
    public void BondStereoElementsAreAppendedAndCounted()
    {
        std.se* vector = (std.se*)New(12);
        std.kz* element = (std.kz*)New(28);
        // The same 28-byte element is reused with its first byte set to 1, 2 and 3, so distinct
        // values at indices 0 and 2 show that AddBondStereo stores copies.
        for (byte i = 1; i <= 3; i++)
        {
            *(byte*)element = i;
            Module1.AddBondStereo(vector, element);
        }
        Assert.Equal(3u, Module1.GetBondStereoCount(vector));
        Assert.Equal(3, *(byte*)Module1.GetBondStereoAt(vector, 2));
        Assert.Equal(1, *(byte*)Module1.GetBondStereoAtConst(vector, 0));
        // InitVector on a fresh 12-byte block gives an empty vector.
        Assert.Equal(0u, Module1.GetFragmentCount(Module1.InitVector((std.nu*)New(12))));
    }

    [Fact]
    public void DoublesAndFlagsAreParsedAndReported()
    {
        DoubleValue* number = (DoubleValue*)New(16);
        double reported;
        Assert.True(Module1.ParseDoubleValue(number, String("2.5")));
        // Both getters report through a double, the flag as 1.0 or 0.0.
        Assert.True(Module1.GetDoubleValue(number, &reported));
        Assert.Equal(2.5, reported);
        // A non-numeric string makes parsing report failure.
        Assert.False(Module1.ParseDoubleValue(number, String("wide")));
        BoolValue* flag = (BoolValue*)New(16);
        Assert.True(Module1.ParseBoolValue(flag, String("true")));
        Assert.True(Module1.GetBoolValue(flag, &reported));
        Assert.Equal(1.0, reported);
        // Numeric text is accepted as a flag too, so "0" reports 0.0, while "maybe" is refused.
        Assert.True(Module1.ParseBoolValue(flag, String("0")));
        Module1.GetBoolValue(flag, &reported);
        Assert.Equal(0.0, reported);
        Assert.False(Module1.ParseBoolValue(flag, String("maybe")));
    }

    [Fact]
    public void DeletingAnEmptyActivateCheckHolderDoesNothing()
    {
        std.no* holder = (std.no*)New(4);
        // Deleting from a holder that owns nothing does nothing and leaves it null.
        Module1.DeleteActivateCheck(holder);
        Assert.True(Module1.GetActivateCheck(holder) == null);
        ActivateCheck* check = (ActivateCheck*)New(188);
        Module1.InitActivateCheckHolder(holder, check);
        Module1.DeleteActivateCheck(holder);
        // Once the holder owns a check, deleting releases the 188-byte block, and the next request
        // of that size gets it back.
        Assert.Equal((int)check, (int)New(188));
    }
}
