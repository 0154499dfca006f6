using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// A tagged list of values serialized to and from a length-prefixed byte layout. Values are added
/// in order, with vectors and quaternions stored as 3 or 4 floats, and are read back by index with
/// typed getters after Parse. ToByteArray writes the total length, the UTF-8 tag with its length,
/// the value count and then, for each value, a type byte, a length and its bytes. Parse reads the
/// same layout to rebuild the tag and values.
/// </summary>
public class NetMessage
{
    public string tag = string.Empty;

    /// <summary>
    /// Getters cast by position, so the reader must know the order and types the sender used.
    /// </summary>
    public List<object> vals = new List<object>();

    public NetMessage()
    {

    }

    public NetMessage(string tag)
    {
        this.tag = tag;
    }

    public void Add(object obj)
    {
        vals.Add(obj);
    }

    /// <summary>
    /// Components go in x, y, z order, matching GetVector3.
    /// </summary>
    public void Add(Vector3 pos)
    {
        vals.Add(pos.x);
        vals.Add(pos.y);
        vals.Add(pos.z);
    }

    /// <summary>
    /// x, y, z, w order matches GetQuaternion and the Quaternion constructor.
    /// </summary>
    public void Add(Quaternion rot)
    {
        vals.Add(rot.x);
        vals.Add(rot.y);
        vals.Add(rot.z);
        vals.Add(rot.w);
    }

    public byte[] ToByteArray()
    {
        var data = new List<byte>();
        var data_tag = StringToByteArray(tag);
        // BitConverter uses the machine's byte order, so both ends must share endianness.
        data.AddRange(BitConverter.GetBytes(data_tag.Length));
        data.AddRange(data_tag);

        // Counts only the five supported types, so the count matches the number of records the
        // loop below writes.
        data.AddRange(BitConverter.GetBytes(vals.FindAll(v => v is int || v is float || v is long || v is string || v is byte[]).Count));

        // Only int, float, long, string and byte[] are written and counted. A literal like 1.5 is
        // a double, so it must be cast to float before Add.
        foreach(var val in vals)
        {
            var type = val.GetType();

            if (type == typeof(int))
            {
                // Each record is a 1-byte type, a 4-byte length and the payload; an int takes 1 +
                // 4 + 4 = 9 bytes.
                data.Add(0x1);
                var d = BitConverter.GetBytes((int)val);
                data.AddRange(BitConverter.GetBytes(d.Length));
                data.AddRange(d);
            }
            if (type == typeof(float))
            {
                data.Add(0x2);
                var d = BitConverter.GetBytes((float)val);
                data.AddRange(BitConverter.GetBytes(d.Length));
                data.AddRange(d);
            }
            if (type == typeof(long))
            {
                data.Add(0x3);
                var d = BitConverter.GetBytes((long)val);
                data.AddRange(BitConverter.GetBytes(d.Length));
                data.AddRange(d);
            }
            if (type == typeof(string))
            {
                data.Add(0x4);
                // The written length is the UTF-8 byte count, not the character count.
                var d = Encoding.UTF8.GetBytes((string)val);
                data.AddRange(BitConverter.GetBytes(d.Length));
                data.AddRange(d);
            }
            if (type == typeof(byte[]))
            {
                data.Add(0x5);
                var d = (byte[])val;
                data.AddRange(BitConverter.GetBytes(d.Length));
                data.AddRange(d);
            }
        }

        List<byte> out_data = new List<byte>();
        // The leading length covers everything after itself. Example: tag "a" with one int gives 4
        // + 1 + 4 + 9 = 18, so the returned array is 22 bytes.
        out_data.AddRange(BitConverter.GetBytes(data.Count));
        out_data.AddRange(data.ToArray());

        return out_data.ToArray();
    }

    public bool Parse(byte[] arr)
    {
        try
        {
            int id = 0;

            int data_len = BitConverter.ToInt32(arr, id);
            id += 4;

            int tag_len = BitConverter.ToInt32(arr, id);
            id += 4;

            tag = Encoding.UTF8.GetString(arr, id, tag_len);
            id += tag_len;

            int count_params = BitConverter.ToInt32(arr, id);
            id += 4;
            vals.Clear();

            for (int i = 0; i < count_params; i++)
            {
                byte type = arr[id];
                id += 1;

                int size = BitConverter.ToInt32(arr, id);
                id += 4;

                if (type == 0x1)
                {
                    vals.Add(BitConverter.ToInt32(arr, id));
                }
                if (type == 0x2)
                {
                    vals.Add(BitConverter.ToSingle(arr, id));
                }
                if (type == 0x3)
                {
                    vals.Add(BitConverter.ToInt64(arr, id));
                }
                if (type == 0x4)
                {
                    vals.Add(Encoding.UTF8.GetString(arr, id, size));
                }
                if(type == 0x5)
                {
                    byte[] data = new byte[size];
                    Array.Copy(arr, id, data, 0, size);
                    vals.Add(data);
                }

                // Every record's declared size is skipped after reading, so the position stays in
                // step; an unknown type byte adds no value.
                id += size;
            }

            return true;
        }
        catch
        {
            // A truncated array makes a read throw and the method returns false. By then the tag
            // and values may already be partly replaced.
            return false;
        }
    }

    #region Getters
    public int GetInt(int id)
    {
        // Throws if the index is out of range or the stored value is not exactly an int, since a
        // boxed value unboxes only to its own type.
        return (int)vals[id];
    }

    public float GetFloat(int id)
    {
        return (float)vals[id];
    }

    public long GetLong(int id)
    {
        return (long)vals[id];
    }

    public string GetString(int id)
    {
        return (string)vals[id];
    }

    public Vector3 GetVector3(int start_id)
    {
        // Reads three consecutive floats starting at start_id.
        return new Vector3(GetFloat(start_id), GetFloat(start_id + 1), GetFloat(start_id + 2));
    }

    public Quaternion GetQuaternion(int start_id)
    {
        return new Quaternion(GetFloat(start_id), GetFloat(start_id + 1), GetFloat(start_id + 2), GetFloat(start_id + 3));
    }
    #endregion

    public static byte[] StringToByteArray(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    public static string ByteArrayToString(byte[] arr)
    {
        return Encoding.UTF8.GetString(arr);
    }
}
