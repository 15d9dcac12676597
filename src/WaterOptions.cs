/*
 * Animates water tiles in one mesh by rewriting their UVs ten times a second from SpriteAsset
 * frames. Each tile's water type comes from a digit in a name. Awake resolves each type's frame
 * names to sprite indices.
 */
using UnityEngine;

[System.Serializable]
public class frames
{
    public string[] frame;
}

public class WaterOptions : MonoBehaviour {
    public frames[] waterFrames = new frames[5];
    public SpriteAsset spriteAsset;
    public int[][] waterFramesIds;
    public System.Collections.Generic.List<int> waterType = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> waterMeshIndex = new System.Collections.Generic.List<int>();

    protected Mesh mesh;
    protected Material mat;
    protected Vector2[] uvs;
    protected int[] triangles;

    protected int lastFrame = -1;

    void Awake()
    {
        mat = renderer.material;
        mesh = GetComponent<MeshFilter>().mesh;
        mesh.MarkDynamic();
        uvs = mesh.uv;
        triangles = mesh.triangles;
        waterFramesIds = new int[waterFrames.Length][];

        for (int i = 0; i < waterFrames.Length; ++i)
        {
            waterFramesIds[i] = new int[waterFrames[i].frame.Length];

            for (int j = 0; j < waterFrames[i].frame.Length; ++j)
                waterFramesIds[i][j] = spriteAsset.FindSpriteIndexByName(waterFrames[i].frame[j]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // At 10 ticks per second, a Time.time of 2.37 gives tick 23, and a type with 4 frames then
        // shows frame 23 % 4 = 3.
        int frame = Mathf.FloorToInt(Time.time * 10f);

        if (frame == lastFrame)
            return;

        lastFrame = frame;

        // j steps by 6, the index count of one two-triangle quad, so entry i of waterType must
        // match the i-th quad. UVs go to consecutive vertices starting at that quad's first index.
        for (int i = 0, j = 0; i < waterType.Count; ++i, j+=6)
        {
            int ti = waterType[i];
            int id = frame % waterFramesIds[ti].Length;
            int sprite = waterFramesIds[ti][id];

            Vector2[] vec = spriteAsset.frames[sprite].uvRect;

            int ind = triangles[j];

            for (int k = 0; k < vec.Length; ++k)
            {
                uvs[ind].x = vec[k].x;
                uvs[ind++].y = vec[k].y;
            }
        }

        mesh.uv = uvs;
    }

    public void AddFrames(string name, string[] frames)
    {
        // The type is the digit just after the last 'lezka', minus one, so 'lezka3' gives 2. A
        // slot that is already filled keeps its first frames.
        int digitIndex = name.LastIndexOf("lezka") + "lezka".Length;
        int type = int.Parse(name[digitIndex].ToString()) - 1;

        if (waterFrames[type] == null)
        {
            waterFrames[type] = new frames();
            waterFrames[type].frame = frames;
        }
    }

    public void AddWater(string name, int index)
    {
        int digitIndex = name.LastIndexOf("lezka") + "lezka".Length;
        string digit = name[digitIndex].ToString();
        int type = 0;
        // A non-digit is logged and the tile falls back to type 0, so both lists stay the same
        // length.
        try
        {
            type = int.Parse(digit) - 1;
        }
        catch (System.Exception)
        {
            Debug.Log(string.Format("Parse error: \"{0}\" , name {1}, index {2}", digit, name, index));
        }
        waterType.Add(type);
        waterMeshIndex.Add(index);
    }
}
