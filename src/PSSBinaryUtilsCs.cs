/*
 * Extends BinaryReader and BinaryWriter with Unity vector and quaternion values and with
 * length-prefixed arrays. Vectors and quaternions are stored as consecutive 32-bit floats in x, y,
 * z, w order. Each array is stored as an Int32 element count followed by its elements, where -1
 * marks a null array and 0 an empty one. Each writer overload produces the layout its matching
 * reader method consumes. Because the stream carries no type tags, reads must mirror the writes in
 * type and order.
 */
using System.IO;
using UnityEngine;

public class PSSBinaryReader : BinaryReader
{
    public PSSBinaryReader(Stream stream) : base(stream)
    {
    }

    public Vector4 ReadVector4()
    {
        Vector4 v = new Vector4();
        v.x = ReadSingle();
        v.y = ReadSingle();
        v.z = ReadSingle();
        v.w = ReadSingle();
        return v;
    }

    public Vector3 ReadVector3()
    {
        Vector3 v = new Vector3();
        v.x = ReadSingle();
        v.y = ReadSingle();
        v.z = ReadSingle();
        return v;
    }

    public Vector2 ReadVector2()
    {
        Vector2 v = new Vector2();
        v.x = ReadSingle();
        v.y = ReadSingle();
        return v;
    }

    public Quaternion ReadQuaternion()
    {
        Quaternion quat = new Quaternion();
        quat.x = ReadSingle();
        quat.y = ReadSingle();
        quat.z = ReadSingle();
        quat.w = ReadSingle();
        return quat;
    }

    public int[] ReadInt32Array()
    {
        // A count of -1 gives null; any other negative count makes the array allocation throw
        // OverflowException.
        int length = ReadInt32();
        if (length == -1)
            return null;

        int[] input = new int[length];
        // Element reads go through the base reader, so a stream that ends early throws
        // EndOfStreamException.
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadInt32();

        return input;
    }

    public int[][] ReadInt32ArrayArray()
    {
        // Reads an outer count, then each row with its own count, so a row may itself be null.
        int arrayLength = ReadInt32();
        if (arrayLength == -1)
            return null;

        int[][] intJaggedArray = new int[arrayLength][];
        for (int i = 0; i < arrayLength; i++)
            intJaggedArray[i] = ReadInt32Array();

        return intJaggedArray;
    }

    public ushort[] ReadUShortArray()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        ushort[] input = new ushort[length];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadUInt16();

        return input;
    }

    public Vector4[] ReadVector4Array()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        Vector4[] input = new Vector4[length];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadVector4();

        return input;
    }

    public Vector3[] ReadVector3Array()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        Vector3[] input = new Vector3[length];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadVector3();

        return input;
    }

    public float[] ReadFloatArray()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        float[] input = new float[length];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadSingle();

        return input;
    }

    public float[] ReadVector3ArrayAsFloatArray()
    {
        // The count is of vectors, so 2 vectors read 6 floats laid out x0, y0, z0, x1, y1, z1,
        // which matches what Write(Vector3[]) emits.
        int length = ReadInt32();
        if (length == -1)
            return null;

        float[] input = new float[length * 3];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadSingle();

        return input;
    }

    public float[] ReadVector2ArrayAsFloatArray()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        // Two floats per counted vector, flattened as x0, y0, x1, y1.
        float[] input = new float[length * 2];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadSingle();

        return input;
    }

    public float[] ReadVector4ArrayAsFloatArray()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        // Four floats per counted vector, the same layout Write(Vector4[]) emits.
        float[] input = new float[length * 4];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadSingle();

        return input;
    }

    public Vector2[] ReadVector2Array()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        Vector2[] outVectors = new Vector2[length];
        for (int i = 0; i < length; i++)
            outVectors[i] = ReadVector2();
        return outVectors;
    }

    public sbyte[] ReadSByteArray()
    {
        int length = ReadInt32();
        if (length == -1)
            return null;

        sbyte[] input = new sbyte[length];
        for (int i = 0; i < input.Length; i++)
            input[i] = ReadSByte();

        return input;
    }
}

public class PSSBinaryWriter : BinaryWriter
{
    public PSSBinaryWriter(Stream stream) : base(stream)
    {
    }

    public void Write(Vector3[] v)
    {
        // The literal -1 is an int, so the null marker takes the same four bytes as a count.
        if (v == null) { Write(-1); return; }
        Write(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            // Resolves to the Write(Vector3) overload below, three floats per element.
            Write(v[i]);
        }
    }

    public void Write(Vector2[] v)
    {
        if (v == null) { Write(-1); return; }
        Write(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            Write(v[i]);
        }
    }

    public void Write(Vector4[] v)
    {
        if (v == null) { Write(-1); return; }
        Write(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            Write(v[i]);
        }
    }

    public void Write(int[] v)
    {
        if (v == null) { Write(-1); return; }
        Write(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            Write(v[i]);
        }
    }

    public void Write(float[] v)
    {
        if (v == null) { Write(-1); return; }
        Write(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            Write(v[i]);
        }
    }

    public void Write(ushort[] v)
    {
        if (v == null) { Write(-1); return; }
        Write(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            // Each element is a two-byte value, matching ReadUInt16 in ReadUShortArray.
            Write(v[i]);
        }
    }

    public void Write(Quaternion q)
    {
        // Same order as ReadQuaternion.
        Write(q.x);
        Write(q.y);
        Write(q.z);
        Write(q.w);
    }

    public void Write(Vector3 v)
    {
        Write(v.x);
        Write(v.y);
        Write(v.z);
    }

    public void Write(Vector2 v)
    {
        Write(v.x);
        Write(v.y);
    }

    public void Write(Vector4 c)
    {
        Write(c.x);
        Write(c.y);
        Write(c.z);
        Write(c.w);
    }

    public void WriteSBytesArray(sbyte[] bytes)
    {
        if (bytes == null) { Write(-1); return; }

        Write(bytes.Length);
        for (int i = 0; i < bytes.Length; i++)
        {
            // One byte per element, matching ReadSByteArray.
            Write(bytes[i]);
        }
    }
}
