/*
 * Checks two line splitters and two flag stores. Comma-separated and space-separated text must
 * become fixed arrays of trimmed slots. Flag sets must keep each value's runtime type through the
 * indexer, the copy constructor and a JSON round trip through BinaryLoad. The objects are built
 * directly, with no engine frames.
 */
using System.Collections.Generic;
using System.Linq;
using CoreSystem;
using Xunit;

public class ParseTests
{
    [Fact]
    public void CsvAndSsvSplitIntoTwentyTrimmedSlots()
    {
        var csv = new ParseCsv(" a , b,,c ");
        // " a , b,,c " gives the trimmed "a" and "b", an empty slot for the doubled comma, then
        // "c". Every slot after these four stays null.
        Assert.Equal(new[] { "a", "b", "", "c" }, csv.value.Take(4));
        Assert.All(csv.value.Skip(4), Assert.Null);
        // Twenty-five numbers go in but only twenty slots come out, so the last slot holds "19"
        // and "20" to "24" are dropped.
        var many = new ParseCsv(string.Join(",", Enumerable.Range(0, 25)));
        Assert.Equal(20, many.value.Length);
        Assert.Equal("19", many.value[19]);
        // Reprocessing the same object clears the slots that the new line does not fill, so the
        // old "b" is not left behind.
        csv.txtProcess("x");
        Assert.Equal("x", csv.value[0]);
        Assert.Null(csv.value[1]);

        var ssv = new ParseSsv("bg a b");
        Assert.Equal("bg", ssv.token);
        Assert.Equal(new[] { "a", "b", null }, ssv.value.Take(3));
        // This keeps a reference to the array from the first line; it still reads "a" afterwards,
        // so txtProcess swaps in a new array rather than writing into the old one.
        var earlier = ssv.value;
        ssv.txtProcess("se x");
        Assert.Equal("se", ssv.token);
        Assert.Equal("x", ssv.value[0]);
        Assert.Equal("a", earlier[0]);
        // A line that is only a token leaves every value slot null.
        ssv.txtProcess("wait");
        Assert.Equal("wait", ssv.token);
        Assert.All(ssv.value, Assert.Null);
    }

    [Fact]
    public void FlagSetsKeepValueTypesThroughCopiesAndSaves()
    {
        var f = new DataFlagSet();
        f["b"] = true; f["i"] = 42; f["f"] = 1.5f; f["d"] = 2.25; f["s"] = "wow!";
        Assert.Equal(true, f["b"]);
        Assert.Equal(42, f["i"]);
        Assert.Equal(1.5f, f["f"]);
        Assert.Equal(2.25, f["d"]);
        Assert.Equal("wow!", f["s"]);
        // A missing key gives back the default passed in; ContainsKeyValue on a missing key does
        // not add it.
        Assert.Equal(7, f.GetValue("none", 7));
        f.ContainsKeyValue("none", 1);
        Assert.False(f.ContainsKey("none"));
        f.CreateFlg("none", 1);
        Assert.Equal(1, f["none"]);
        // CreateFlg only adds a key that is absent, so "i" keeps 42 rather than taking 43.
        f.CreateFlg("i", 43);
        Assert.Equal(42, f.GetValue("i", 0));
        f["i"] = 43;

        // The copy has its own storage: writing 0 into it leaves the source's 43 unchanged.
        var copy = new DataFlagSet(f);
        copy["i"] = 0;
        Assert.Equal(43, f["i"]);
        var saved = BinaryLoad.JsonToObject<DataFlagSet>(BinaryLoad.ObjectToJson(f, false));
        Assert.Equal(f.ToDictionary(), saved.ToDictionary());
        // The float comes back from JSON as a float, not widened to double.
        Assert.IsType<float>(saved["f"]);
        Assert.Equal("wow!", saved["s"]);
        var into = new Dictionary<string, object> { { "i", "old" } };
        // ToObjectCopy overwrites an existing entry in the target dictionary, here replacing "old"
        // with 43.
        f.ToObjectCopy(into);
        Assert.Equal(43, into["i"]);

        var bf = new DataFlagSetBf();
        bf["b"] = false; bf["i"] = -3; bf["d"] = 0.5;
        var more = new DataFlagSetBf();
        more["s"] = "hi!";
        // AddFlag merges the entries of another set, so "s" is later readable from bf after a save
        // round trip.
        bf.AddFlag(more);
        bf.CreateFlg("new", 1);
        Assert.Equal(1, bf["new"]);
        Assert.Equal(false, bf["b"]);
        Assert.Equal(-3, bf.GetValue("i", 0));
        Assert.IsType<double>(bf["d"]);
        Assert.Equal("hi!", BinaryLoad.JsonToObject<DataFlagSetBf>(BinaryLoad.ObjectToJson(bf, false))["s"]);
    }
}
