/*
 * Round-trips a message tagged "pos" through ToByteArray and Parse, reading each value back by
 * slot index, then checks that a frame cut short by three bytes fails to parse.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NetMessageTests
{
    [Fact]
    public void FrameParsesBackToTheSameTagAndValuesAndACutFrameFails()
    {
        var message = new NetMessage("pos");
        message.Add(7);
        message.Add(1.5f);
        message.Add(9000000000L);
        message.Add("лидер");
        message.Add(new byte[] { 1, 2, 3 });
        message.Add(new Vector3(1, 2, 3));
        message.Add(Quaternion.Euler(0, 90, 0));
        byte[] frame = message.ToByteArray();

        var parsed = new NetMessage();
        Assert.True(parsed.Parse(frame));
        Assert.Equal("pos", parsed.tag);
        Assert.Equal(7, parsed.GetInt(0));
        Assert.Equal(1.5f, parsed.GetFloat(1));
        Assert.Equal(9000000000L, parsed.GetLong(2));
        Assert.Equal("лидер", parsed.GetString(3));
        Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])parsed.vals[4]);
        Assert.Equal(new Vector3(1, 2, 3), parsed.GetVector3(5));
        // The quaternion is read at index 8: the Vector3 read at 5 fills slots 5 to 7.
        Assert.Equal(Quaternion.Euler(0, 90, 0), parsed.GetQuaternion(8));

        Assert.False(new NetMessage().Parse(frame.Take(frame.Length - 3).ToArray()));
    }
}
