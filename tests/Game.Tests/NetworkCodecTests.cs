using System.Collections.Generic;
using System.Text;
using Xunit;

public class NetworkCodecTests
{
    [Fact]
    public void CombinDataAndSplitDataRoundTripIntsBytesAndStrings()
    {
        byte[] frame = ByteTool.CombinData("isb", 42, "line 2", new byte[] { 1, 2, 3 });

        Assert.Equal(0, frame[frame.Length - 1]);
        List<object> parts = ByteTool.SplitData("isb", frame);
        Assert.Equal(42, parts[0]);
        Assert.Equal("line 2", parts[1]);
        Assert.Equal(new byte[] { 1, 2, 3 }, parts[2]);
    }
}
