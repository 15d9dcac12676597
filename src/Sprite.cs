using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class Sprite : MonoBehaviour
{
    //The current frame name.
    public string spriteFrameName;

    //The sprite asset reference.
    public SpriteAsset spriteAsset;

    //The frame.
    public SpriteAssetFrame frame;
    public int frameIdx;

    //The size percent.
    public float sizePercent;

    //The mesh.
    public Mesh mesh;

    //The mesh vertices.
    public Vector3[] meshVertices = new Vector3[4];

    //The mesh uvs.
    public Vector2[] meshUvs = new Vector2[4];

    //Provides an appendix to the vertices.
    //These values are added to the vertices position.
    private Vector3[] meshVerticesAppendix = new Vector3[4];

    //Stores the appendix values as a percentage.
    private Vector2[] meshVerticesAppendixPercent = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };

    //The transformation matrix.
    private Classes.Matrix matrix = new Classes.Matrix();

    //Stores the vertices position with its additional value at the ProgressBar.
    //This variable is overwritten each frame.
    //However, this is done to reduce garbage collection so no more variables are instantiated each lap.
    private Vector3[] meshVerticesContainer = new Vector3[4];

    //The pivot.
    public Vector3 pivot;

    //The pivot.
    public Vector2 pivotPercent;

    //Stores the difference between the previous pivot and the new pivot.
    //This variable will be used to update the world position of the sprite.
    private Vector3 centerDifference;

    //Progress bar variables for each direction of the sprite.
    public float[] progressBar = new float[] { 1, 1, 1, 1 };

    public float frameIndex;
    public float frameIndex2;

    public Transform transfigure;

    /// <summary>
    /// sharedMesh is the mesh asset itself, so vertex and UV edits here also show on any other
    /// filter that uses the same mesh.
    /// </summary>
    public void Wake()
    {
        //Initializes the mesh.
        mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;

        //Initializes the mesh vertices and mesh uvs.
        meshVertices = mesh.vertices;
        meshUvs = mesh.uv;

        //Initializes the pivot.
        pivot = Vector3.zero;
        centerDifference = Vector3.zero;
        pivotPercent = new Vector2(0.5f, 0.5f);

        transfigure = transform;
    }

    //Gets the mesh vertices arrays.
    public Vector3[] MeshVertices
    {
        get
        {
            return meshVertices;
        }
    }

    //Gets the mesh Uv's array.
    public Vector2[] MeshUvs
    {
        get
        {
            return meshUvs;
        }
    }

    //Flips the image horizontally.
    //This is done by switching the Uv's.
    public void FlipHorizontal()
    {
        FlipHorizontal(true);

        // The flip overwrites all four UVs, so every stored crop is applied again to restore the
        // cropped edges.
        ProgressBar(ProgressDirection.Left, progressBar[0]);
        ProgressBar(ProgressDirection.Right, progressBar[1]);
        ProgressBar(ProgressDirection.Top, progressBar[2]);
        ProgressBar(ProgressDirection.Bottom, progressBar[3]);
    }
    
    //Flips the image horizontally.
    //This is done by switching the Uv's.
    public bool flippedHorizontally = false;
    private void FlipHorizontal(bool changeFlag)
    {
        //Swaps the first two Uv's with the last two Uv's.
        meshUvs[0] = mesh.uv[1];
        meshUvs[1] = mesh.uv[0];
        meshUvs[2] = mesh.uv[3];
        meshUvs[3] = mesh.uv[2];

        //Sets the flipped flag.
        if (changeFlag)
            flippedHorizontally = !flippedHorizontally;
    }

    //Flips the image vertically.
    //This is done by switching the Uv's.
    public void FlipVertical()
    {
        FlipVertical(true);

        ProgressBar(ProgressDirection.Left, progressBar[0]);
        ProgressBar(ProgressDirection.Right, progressBar[1]);
        ProgressBar(ProgressDirection.Top, progressBar[2]);
        ProgressBar(ProgressDirection.Bottom, progressBar[3]);
    }

    //Flips the image vertically.
    //This is done by switching the Uv's.
    private void FlipVertical(bool changeFlag)
    {
        //Swaps each Uv.
        meshUvs[0] = mesh.uv[3];
        meshUvs[1] = mesh.uv[2];
        meshUvs[2] = mesh.uv[1];
        meshUvs[3] = mesh.uv[0];

        //Sets the flipped flag.
        if (changeFlag)
            flippedfVertically = !flippedfVertically;
    }

    public bool flippedfVertically = false;

    //Sets the appendix of the vertices.
    public enum Appendix { None, Percent, Value }

    //Apply to the sprite a frame with specific index.
    public void ChangeFrame(int frameIdx, bool keepPosition, Appendix appendix)
    {
        //Check if the actual frame is the same one for.
        if (this.frameIdx == frameIdx) return;

        //Update the sprite informations.
        this.frameIdx = frameIdx;
        frame = spriteAsset.frames[frameIdx];

        //Change the sprite frame according to the follow appendix.
        switch (appendix)
        {
            case Appendix.None:
                ChangeFrame_NoneAppendix();
                break;

            case Appendix.Percent:
                ChangeFrame_PercentAppendix();
                break;

            case Appendix.Value:
                ChangeFrame_ValueAppendix();
                break;
        }

        spriteFrameName = frame.name;
    }
	
    private void RecreateMesh()
    {
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}

		mesh = new Mesh();
		mesh.vertices = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
		mesh.uv = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
		// Two triangles over the corners in the order LeftTop, RightTop, RightBottom, LeftBottom.
		// This winding is clockwise as seen from the front, which is Unity's front face.
		mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
		meshFilter.sharedMesh = mesh;
    }

    public void ChangeFrameInEditor(string fName, bool keepPosition, bool force)
    {
        //Check if the frame will be changed, if a valid string comes.
        int fId = spriteAsset.FindSpriteIndexByName(fName);
        // A negative index means no match was found, and then nothing changes.
        if (fId >= 0) ChangeFrameInEditor(fId, keepPosition, force);
    }

    public void ChangeFrameInEditor(int frameIdx, bool keepPosition, bool force)
    {
        ChangeFrameInEditor(frameIdx, keepPosition, force, false);
    }

    public void ChangeFrameInEditor(int frameIdx, bool keepPosition, bool force, bool keepScale)
    {
        //Check if the frame will be changed, if not just return.
        if (!force && this.frameIdx == frameIdx) return;

        //Verify if the mesh reference is missing or not.
		if (mesh == null)
		{
			RecreateMesh();
		}

        //Stores temporally the pivot.
        Vector3 savedPivot = pivot;

        //Update the pivot to the center of the quad for a better interaction calculus.
        UpdatePivot_Value(Vector3.zero, true);

        //Check if the sprite scale is do not changes.
        if (keepScale)
        {
            //Stores temporally the width of the frame.
            float oldWidth = frame.textureRect.width;

            //Stores temporally the width of the new frame.
            float newWidth = spriteAsset.frames[frameIdx].textureRect.width;

            //Update the sprite size according to the new frame width.
            sizePercent *= oldWidth / newWidth;
        }

        //Change the sprite frame in the editor.
        ChangeFrameIdEditorNow(frameIdx, keepPosition, force, keepScale);

        //Updates the pivot to the last valor set.
        UpdatePivot_Value(savedPivot, true);

        spriteFrameName = frame.name;
    }

    public void ChangeFrameIdEditorNow(int frameIdx, bool keepPosition, bool force, bool keepScale)
    {
        //Check if the frame will be changed, if not just return.
        if (!force && this.frameIdx == frameIdx) return;

        //Verify if the mesh reference is missing or not.
        if (mesh == null)
        {
            RecreateMesh();
        }

        //Update the sprite informations, and the others.
        this.frameIdx = frameIdx;
        frame = spriteAsset.frames[frameIdx];

        if (!keepPosition)
        {
            Vector3 newPos = Vector3.zero;
            newPos.z = transform.localPosition.z;
            // The new position is the centre of the frame's rect inside its source image. y is
            // measured from the top, so it is flipped. For example, a source 128 high with yMin 10
            // and height 20 gives y = 128 - 10 - 10 = 108. The result is then multiplied by
            // sizePercent.
            newPos.x = frame.spriteSouceUvRect.xMin + frame.spriteSouceUvRect.width / 2;
            newPos.y = frame.sourceSize.y - frame.spriteSouceUvRect.yMin - frame.spriteSouceUvRect.height / 2;
            newPos *= sizePercent;

            transform.localPosition = newPos;
        }

        //Update the vertex and uvs.
        UpdateVertices();
        UpdateUvs(true);

        //Update the bounds and normals.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        spriteFrameName = frame.name;
    }


    //Apply to the sprite a frame with specific index, but keeps the pivot.
    public void ChangeFrame2(int frameIdx)
    {
        //Store the actual sprite pivot.
        Vector3 savedPivot = pivot;

        //Update the pivot.
        UpdatePivot_Value2(Vector3.zero, true);

        //Change to frame now.
        ChangeFrame(frameIdx, true, false);

        //Revert the sprite pivot.
        UpdatePivot_Value2(savedPivot, true);

        spriteFrameName = frame.name;
    }

    //Update the sprite frame by a name with keepPosition by default as true.
    public void ChangeFrame2(string frameName, bool keepPosition = true)
    {
        //Find the frame by the frame asset list.
        for (int i = 0; i < spriteAsset.frames.Count; ++i)
        {
            if (spriteAsset.frames[i].name.Equals(frameName))
            {
                //Set the frame index.
                frame = spriteAsset.frames[i];
                frameIdx = i;

                break;
            }
        }

        //Store the actual sprite pivot.
        Vector3 savedPivot = pivot;

        //Updates the pivot.
        UpdatePivot_Value2(Vector3.zero, true);

        //Update the vertex and uvs.
        UpdateVertices();
        UpdateUvs(true);

        //Update the bounds and normals.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        //Revert the sprite pivot.
        UpdatePivot_Value2(savedPivot, true);
    }

    //Apply to the sprite a frame with specific index.
    public void ChangeFrame(int frameIdx, bool keepPosition = true)
    {
        ChangeFrame(frameIdx, keepPosition, false);
    }

    public void ChangeFrame(int frameIdx, bool keepPosition, bool force)
    {
        //Check if the frame will be changed, if not just return.
        if (!force && this.frameIdx == frameIdx) return;

        //Store the information about the new frame.
        this.frameIdx = frameIdx;
        frame = spriteAsset.frames[frameIdx];

        if (!keepPosition)
        {
            Vector3 newPos = Vector3.zero;
            newPos.z = transform.localPosition.z;
            newPos.x = frame.spriteSouceUvRect.xMin + frame.spriteSouceUvRect.width / 2;
            newPos.y = frame.sourceSize.y - frame.spriteSouceUvRect.yMin - frame.spriteSouceUvRect.height / 2;
            newPos *= sizePercent;

            transform.localPosition = newPos;
        }

        //Update the vertex and uvs.
        UpdateVertices();
        UpdateUvs(true);

        //Update the bounds and normals.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        spriteFrameName = frame.name;
    }

    //Apply to the sprite a frame with specific index, with NONE APPENDIX.
    private void ChangeFrame_NoneAppendix()
    {
        //Update the vertex and uvs.
        UpdateVertices();
        // With no appendix, the crops are reset to 1 right after, so the progress bar is not
        // replayed here.
        UpdateUvs(false);

        //Resets the pivot to the center.
        pivot = Vector3.zero;
        pivotPercent = new Vector2(0.5f, 0.5f);

        //Update the vertex appendix.
        for (int i = 0; i < 4; ++i)
        {
            meshVerticesAppendix[i] = Vector3.zero;
            progressBar[i] = 1;
        }
    }

    //Apply to the sprite a frame with specific index, with PERCENT APPENDIX.
    private void ChangeFrame_PercentAppendix()
    {
        //Update the vertex and uvs.
        UpdateVertices();
        UpdateUvs(true);
    }

    //Apply to the sprite a frame with specific index, with VALUE APPENDIX.
    private void ChangeFrame_ValueAppendix()
    {
        //Update the vertex and uvs.
        UpdateVertices();
        UpdateUvs(true);
    }

    //Changes the frame. Keeps the actual position of the sprite.
    public void ChangeFrame(SpriteAssetFrame frame, bool keepPosition)
    {
        //Check if the new frame is not the same as the original.
        if (this.frame.Equals(frame))
            return;

        //Change the shown sprite frame.
        this.frame = frame;

        //Retrieve the index of the new frame.
        for (int i = 0; i < spriteAsset.frames.Count; ++i)
        {
            if (spriteAsset.frames[i].Equals(frame))
            {
                frameIdx = i;
                break;
            }
        }

        //Update the vertex and uvs.
        UpdateVertices();
        UpdateUvs(true);

        //Update the bounds and normals.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    //Change the frame by the frame name.
    public void ChangeFrame(string frameName, bool keepPosition = true)
    {
        //Find the frame by the frame asset list.
        for (int i = 0; i < spriteAsset.frames.Count; ++i)
        {
            if (spriteAsset.frames[i].name.Equals(frameName))
            {
                //Set the frame index.
                frame = spriteAsset.frames[i];
                frameIdx = i;

                break;
            }
        }

        //Update the vertex and uvs.
        UpdateVertices();
        UpdateUvs(true);

        //Update the bounds and normals.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    //Updates the vertex.
    private void UpdateVertices()
    {
        //Retrieve and calculate the new vertex position without sprite size offset.
        // Set x for position of left top corner of sprite.
        meshVertices[0].x = (frame.textureRect.width / 2) * -1;

        // Set y for position of left top corner of sprite.
        meshVertices[0].y = frame.textureRect.height / 2;

        // Set x for position of right top corner of sprite.
        meshVertices[1].x = frame.textureRect.width / 2;

        // Set y for position of right top corner of sprite.
        meshVertices[1].y = frame.textureRect.height / 2;

        // Set x for position of right bottom corner of sprite.
        meshVertices[2].x = frame.textureRect.width / 2;

        // Set y for position of right bottom corner of sprite.
        meshVertices[2].y = (frame.textureRect.height / 2) * -1;

        // Set x for position of left bottom corner of sprite.
        meshVertices[3].x = (frame.textureRect.width / 2) * -1;

        // Set y for position of left bottom corner of sprite.
        meshVertices[3].y = (frame.textureRect.height / 2) * -1;

        //Calculate the new vertex position with sprite size offset.
        for (int i = 0; i < meshVertices.Length; ++i)
        {
            meshVertices[i] *= sizePercent;
        }

        //Set the mesh vertices.
        mesh.vertices = meshVertices;
    }

    //Updates the Uv's.
    private void UpdateUvs(bool updateProgressBar)
    {
        //Update all sprite UVs.
        mesh.uv = mesh.uv2 = mesh.uv1 = meshUvs = (Vector2[])frame.uvRect.Clone();

        //Updates the progress bar.
        if (updateProgressBar)
        {
            //Reapplies the horizontal flip.
            if (flippedHorizontally)
            {
                // The UVs were just reset from frame.uvRect, which drops any flip. Passing false
                // reapplies the mirror without toggling the flag again.
                FlipHorizontal(false);
            }

            ProgressBar(ProgressDirection.Left, progressBar[0]);
            ProgressBar(ProgressDirection.Right, progressBar[1]);
            ProgressBar(ProgressDirection.Top, progressBar[2]);
            ProgressBar(ProgressDirection.Bottom, progressBar[3]);
        }
    }

    //Change a sprite uv to make progress bar effect.
    //The sprite UV change accord to sprite frame rotation.
    //If the sprite frame is not rotated:
    // Left  - [0, 0] -> [     percent, 1]
    // Right - { [1, 0] -> [1 -percent, 1] }
    // Top   - [0, 0] -> [ 1,      percent]
    // Bottom - { [0, 1] -> [1, 1 -percent] }
    //
    //If the sprite frame is rotated:
    // Left -  { [0, 1] -> [0      , percent] }
    // Right - { [0, 0] -> [1      , percent] }
    // Top -   { [1, 1] -> [1 -percent,     ] }
    // Bottom -{ [0, 0] -> [     percent,   ] }
    //
    public enum ProgressDirection { Left, Right, Top, Bottom }
    public void ProgressBar(ProgressDirection direction, float percent)
    {
        //Modify the progress bar according to the bar direction.
        switch (direction)
        {
            case ProgressDirection.Left:
                ProgressBar_Left(percent);
                break;

            case ProgressDirection.Right:
                ProgressBar_Right(percent);
                break;

            case ProgressDirection.Top:
                ProgressBar_Top(percent);
                break;

            case ProgressDirection.Bottom:
                ProgressBar_Bottom(percent);
                break;
        }

        //Update the mesh with the new vertices position and uvs.
        mesh.vertices = meshVertices;
        mesh.uv = meshUvs;

        //Update the mesh bounds.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    private void ProgressBar_Left(float percent)
    {
        //Update the left vertices position.
        meshVertices[0].x = ((frame.textureRect.width / 2) * sizePercent) +
            meshVerticesAppendix[1].x - ((frame.textureRect.width * sizePercent) -
            meshVerticesAppendix[0].x + meshVerticesAppendix[1].x) * percent - pivot.x;

        meshVertices[3].x = ((frame.textureRect.width / 2) * sizePercent) +
            meshVerticesAppendix[2].x - ((frame.textureRect.width * sizePercent) -
            meshVerticesAppendix[3].x + meshVerticesAppendix[2].x) * percent - pivot.x;

        //Update the left uvs.
        if (!frame.rotated)
        {
            if (!flippedHorizontally)
            {
                // UVs shrink in step with the vertices. Percent 1 gives uvRect[0].x and percent 0
                // gives uvRect[1].x. When flipped, the direction is reversed because the UV pair
                // is swapped.
                meshUvs[0].x = meshUvs[3].x = frame.uvRect[1].x - (frame.uvRect[1].x - frame.uvRect[0].x) * (percent);
            }
            else
            {
                meshUvs[0].x = meshUvs[3].x = frame.uvRect[0].x + (frame.uvRect[1].x - frame.uvRect[0].x) * (percent);
            }
        }
        else
        {
            // A rotated frame is stored turned in the atlas, so the horizontal crop moves the UV's
            // y instead of x.
            if (!flippedHorizontally)
            {
                meshUvs[0].y = meshUvs[3].y = frame.uvRect[1].y - (frame.uvRect[1].y - frame.uvRect[0].y) * percent;
            }
            else
            {
                meshUvs[0].y = meshUvs[3].y = frame.uvRect[0].y + (frame.uvRect[1].y - frame.uvRect[0].y) * (percent);
            }
        }

        //Add the percent to left container.
        progressBar[0] = percent;
    }

    private void ProgressBar_Right(float percent)
    {
        //Update the right vertices position.
        meshVertices[1].x = (-((frame.textureRect.width / 2) * sizePercent) +
            meshVerticesAppendix[0].x) + ((frame.textureRect.width * sizePercent) -
            meshVerticesAppendix[0].x + meshVerticesAppendix[1].x) * percent - pivot.x;

        meshVertices[2].x = (-((frame.textureRect.width / 2) * sizePercent) +
            meshVerticesAppendix[3].x) + ((frame.textureRect.width * sizePercent) -
            meshVerticesAppendix[3].x + meshVerticesAppendix[2].x) * percent - pivot.x;

        //Update the right uvs.
        if (!frame.rotated)
        {
            if (!flippedHorizontally)
            {
                meshUvs[1].x = meshUvs[2].x = frame.uvRect[0].x + (frame.uvRect[1].x - frame.uvRect[0].x) * (percent);
            }
            else
            {
                meshUvs[1].x = meshUvs[2].x = frame.uvRect[1].x - (frame.uvRect[1].x - frame.uvRect[0].x) * (percent);
            }
        }
        else
        {
            if (!flippedHorizontally)
            {
                meshUvs[1].y = meshUvs[2].y = frame.uvRect[0].y + (frame.uvRect[1].y - frame.uvRect[0].y) * (percent);
            }
            else
            {
                meshUvs[1].y = meshUvs[2].y = frame.uvRect[1].y - (frame.uvRect[1].y - frame.uvRect[0].y) * (percent);
            }
        }

        //Add the percent to right container.
        progressBar[1] = percent;
    }

    private void ProgressBar_Top(float percent)
    {
        //Update the top vertices position.
        meshVertices[0].y = (-((frame.textureRect.height / 2) * sizePercent) +
            meshVerticesAppendix[3].y) + ((frame.textureRect.height * sizePercent) +
            meshVerticesAppendix[0].y - meshVerticesAppendix[3].y) * percent - pivot.y;

        meshVertices[1].y = (-((frame.textureRect.height / 2) * sizePercent) +
            meshVerticesAppendix[2].y) + ((frame.textureRect.height * sizePercent) +
            meshVerticesAppendix[1].y - meshVerticesAppendix[2].y) * percent - pivot.y;

        //Update the top uvs.
        if (!frame.rotated)
        {
            if (!flippedfVertically)
            {
                meshUvs[0].y = meshUvs[1].y = frame.uvRect[3].y + (frame.uvRect[0].y - frame.uvRect[3].y) * (percent);
            }
            else
            {
                meshUvs[0].y = meshUvs[1].y = frame.uvRect[0].y - (frame.uvRect[0].y - frame.uvRect[3].y) * (percent);
            }
        }
        else
        {
            if (!flippedfVertically)
            {
                meshUvs[0].x = meshUvs[1].x = frame.uvRect[3].x + (frame.uvRect[0].x - frame.uvRect[3].x) * (percent);
            }
            else
            {
                meshUvs[0].x = meshUvs[1].x = frame.uvRect[0].x - (frame.uvRect[0].x - frame.uvRect[3].x) * (percent);
            }
        }

        //Add the percent to top container.
        progressBar[2] = percent;
    }

    private void ProgressBar_Bottom(float percent)
    {
        //Update the bottom vertices position.
        meshVertices[2].y = ((frame.textureRect.height / 2) * sizePercent) +
            meshVerticesAppendix[1].y - ((frame.textureRect.height * sizePercent) +
            meshVerticesAppendix[1].y - meshVerticesAppendix[2].y) * percent - pivot.y;

        meshVertices[3].y = ((frame.textureRect.height / 2) * sizePercent) +
            meshVerticesAppendix[0].y - ((frame.textureRect.height * sizePercent) +
            meshVerticesAppendix[0].y - meshVerticesAppendix[3].y) * percent - pivot.y;

        //Update the bottom uvs.
        if (!frame.rotated)
        {
            if (!flippedfVertically)
            {
                meshUvs[2].y = meshUvs[3].y = frame.uvRect[0].y - (frame.uvRect[0].y - frame.uvRect[3].y) * (percent);
            }
            else
            {
                meshUvs[2].y = meshUvs[3].y = frame.uvRect[3].y + (frame.uvRect[0].y - frame.uvRect[3].y) * (percent);
            }
        }
        else
        {
            if (!flippedfVertically)
            {
                meshUvs[2].x = meshUvs[3].x = frame.uvRect[0].x - (frame.uvRect[0].x - frame.uvRect[3].x) * (percent);
            }
            else
            {
                meshUvs[2].x = meshUvs[3].x = frame.uvRect[3].x + (frame.uvRect[0].x - frame.uvRect[3].x) * (percent);
            }
        }

        //Add the percent to bottom container.
        progressBar[3] = percent;
    }

    //Get the value of the pivot.
    public Vector3 PivotValue
    {
        get
        {
            return pivot;
        }
    }

    //Get the pivot percent.
    public Vector3 PivotPercent
    {
        get
        {
            return pivotPercent;
        }
    }

    //Update the sprite pivot by a value.
    public void UpdatePivot_Value(Vector3 pivot, bool force)
    {
        //Check if the values does not changed, if not just return.
        if (!force && this.pivot == pivot)
            return;

        // centerDifference is the pivot's move in local units. The vertices shift by minus that
        // amount and the transform moves by plus that amount, so the drawn image stays where it
        // was on screen.
        centerDifference = pivot - this.pivot;
        this.pivot = pivot;

        //Update the pivot percent.
        pivotPercent.x = (((frame.textureRect.width * sizePercent) / 2) + pivot.x) / (frame.textureRect.width * sizePercent);
        pivotPercent.y = (((frame.textureRect.height * sizePercent) / 2) + pivot.y) / (frame.textureRect.height * sizePercent);

        //Update the vertex position.
        for (int i = 0; i < meshVertices.Length; ++i)
        {
            meshVertices[i] -= centerDifference;
            // The appendix offsets are added only to the uploaded copy in meshVerticesContainer.
            // meshVertices keeps the offset-free positions, so a later pivot change does not add
            // them twice.
            meshVerticesContainer[i] = meshVertices[i] + meshVerticesAppendix[i];
        }

        //Update the sprite world position.
        transform.position = transform.TransformPoint(centerDifference);

        //Update the mesh vertices.
        mesh.vertices = meshVerticesContainer;

        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    //Update the sprite pivot by a value, without moving the sprite.
    public void UpdatePivot_Value2(Vector3 pivot, bool force)
    {
        //Check if the values does not changed, if not just return.
        if (!force && this.pivot == pivot)
            return;

        // Same as UpdatePivot_Value but without moving the transform, so the visible image moves
        // by minus centerDifference.
        centerDifference = pivot - this.pivot;
        this.pivot = pivot;

        //Update the pivot percent.
        pivotPercent.x = (((frame.textureRect.width * sizePercent) / 2) + pivot.x) / (frame.textureRect.width * sizePercent);
        pivotPercent.y = (((frame.textureRect.height * sizePercent) / 2) + pivot.y) / (frame.textureRect.height * sizePercent);

        //Update the vertex position.
        for (int i = 0; i < meshVertices.Length; ++i)
        {
            meshVertices[i] -= centerDifference;
            meshVerticesContainer[i] = meshVertices[i] + meshVerticesAppendix[i];
        }

        //Update the mesh vertices.
        mesh.vertices = meshVerticesContainer;

        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    //Update the sprite pivot by a percent, without moving the sprite.
    public void UpdatePivot_Percent2(Vector2 percent, bool force)
    {
        //Check if the values does not changed, if not just return.
        if (!force && pivotPercent == percent)
            return;

        // This is the inverse of the pivotPercent formula. For example, percent.x 0.75 on a width
        // of 100 at size 1 gives 100 * 0.75 - 50 = 25. pivot.z is kept as it is.
        UpdatePivot_Value2(new Vector3((frame.textureRect.width * sizePercent) * percent.x -
            ((frame.textureRect.width * sizePercent) / 2),
                (frame.textureRect.height * sizePercent) * percent.y -
            ((frame.textureRect.height * sizePercent) / 2), pivot.z), force);
    }

    //Update the sprite pivot by a percent.
    public void UpdatePivot_Percent(Vector2 percent, bool force)
    {
        //Check if the values does not changed, if not just return.
        if (!force && pivotPercent == percent)
            return;

        // Same conversion as UpdatePivot_Percent2, but routed through UpdatePivot_Value, so the
        // transform moves to keep the image in place.
        UpdatePivot_Value(new Vector3((frame.textureRect.width * sizePercent) * percent.x -
            ((frame.textureRect.width * sizePercent) / 2),
            (frame.textureRect.height * sizePercent) * percent.y -
            ((frame.textureRect.height * sizePercent ) / 2), pivot.z), force);
    }

    //Gets the value of vertices appendix.
    public Vector3[] MeshVerticesAppendix
    {
        get
        {
            return meshVerticesAppendix;
        }
    }

    //Gets the value of vertices appendix in percentage.
    public Vector2[] MeshVerticesAppendixPercent
    {
        get
        {
            return meshVerticesAppendixPercent;
        }
    }

    //Define a vertex appendix.
    //If the appendix does not changes, just return.
    public enum Vertex { LeftTop, RightTop, RightBottom, LeftBottom }

    public void UpdateVerticesAppendix(Vertex vertex, Vector3 vertexAppendix, bool recalculatePercentage, bool force)
    {
        //Check if the actual appendix is equal to the new appendix, if not just return.
        if (!force && meshVerticesAppendix[(int)vertex] == vertexAppendix)
            return;

        //Update the sprite vertex appendix.
        meshVerticesAppendix[(int)vertex] = vertexAppendix;

        if (recalculatePercentage)
        {
            //Update the appendix percent.
            switch (vertex)
            {
                case Vertex.LeftTop:
                    meshVerticesAppendixPercent[0].x = vertexAppendix.x / (frame.textureRect.width * sizePercent);
                    meshVerticesAppendixPercent[0].y = 1 + vertexAppendix.y / (frame.textureRect.height * sizePercent);
                    break;

                case Vertex.RightTop:
                    meshVerticesAppendixPercent[1].x = 1 + vertexAppendix.x / (frame.textureRect.width * sizePercent);
                    meshVerticesAppendixPercent[1].y = 1 + vertexAppendix.y / (frame.textureRect.height * sizePercent);
                    break;

                case Vertex.RightBottom:
                    meshVerticesAppendixPercent[2].x = 1 + vertexAppendix.x / (frame.textureRect.width * sizePercent);
                    meshVerticesAppendixPercent[2].y = vertexAppendix.y / (frame.textureRect.height * sizePercent);
                    break;

                case Vertex.LeftBottom:
                    meshVerticesAppendixPercent[3].x = vertexAppendix.x / (frame.textureRect.width * sizePercent);
                    meshVerticesAppendixPercent[3].y = vertexAppendix.y / (frame.textureRect.height * sizePercent);
                    break;
            }
        }

        //Update the progress bar.
        ProgressBar(ProgressDirection.Left, progressBar[0]);
        ProgressBar(ProgressDirection.Right, progressBar[1]);
        ProgressBar(ProgressDirection.Top, progressBar[2]);
        ProgressBar(ProgressDirection.Bottom, progressBar[3]);
    }

    //Update the sprite vertex appendix in percentage.
    public void UpdateVerticesAppendix_Percent(Vertex vertex, Vector2 percent, bool force)
    {
        //Check if the percentage is the same.
        if (!force && meshVerticesAppendixPercent[(int)vertex] == percent)
            return;

        meshVerticesAppendixPercent[(int)vertex] = percent;

        switch (vertex)
        {
            case Vertex.LeftTop:
                // Each corner's percent is measured from its own corner. The defaults (0,1),
                // (1,1), (1,0) and (0,0) all give a zero offset. For example, LeftTop percent.y 1
                // gives h*s*1 - h*s = 0.
                UpdateVerticesAppendix(vertex, new Vector3((frame.textureRect.width * sizePercent) * percent.x,
                    (frame.textureRect.height * sizePercent) * percent.y -
                    (frame.textureRect.height * sizePercent), meshVerticesAppendix[0].z), false, force);
                break;

            case Vertex.RightTop:
                UpdateVerticesAppendix(vertex, new Vector3((frame.textureRect.width * sizePercent) * percent.x -
                    (frame.textureRect.width * sizePercent), (frame.textureRect.height * sizePercent) * percent.y -
                    (frame.textureRect.height * sizePercent), meshVerticesAppendix[1].z), false, force);
                break;

            case Vertex.RightBottom:
                UpdateVerticesAppendix(vertex, new Vector3((frame.textureRect.width * sizePercent) * percent.x -
                    (frame.textureRect.width * sizePercent), (frame.textureRect.height * sizePercent) * percent.y,
                    meshVerticesAppendix[2].z), false, force);
                break;

            case Vertex.LeftBottom:
                UpdateVerticesAppendix(vertex, new Vector3((frame.textureRect.width * sizePercent) * percent.x,
                    (frame.textureRect.height * sizePercent) * percent.y, meshVerticesAppendix[3].z), false, force);
                break;
        }

    }

    public void UpdateFrameName()
    {
        // The name is left as it was when there is no frame or the frame has no name, so the
        // stored name does not become empty.
        if (frame == null || string.IsNullOrEmpty(frame.name))
        {
            Debug.Log(string.Format("Cannot access frame name: \"{0}\"", name), this);
            return;
        }

        spriteFrameName = frame.name;
    }

    public void UpdateFrameByName()
    {
        // force makes it rebuild even when the index is unchanged, for example after the asset's
        // frame data was edited.
        ChangeFrameInEditor(spriteFrameName, true, true);
    }
}
