using UnityEngine;
using Xunit;

namespace Trader.Tests
{
    /// <summary>
    /// The sprite geometry that bars such as the loading icon rest on: the atlas UVs of a frame and
    /// the progress bar cropping a sprite that has corner offsets.
    /// </summary>
    [Collection("Game")]
    public class SpriteTests
    {
        [Fact]
        public void ProgressBarsCropACopyOfTheFrameUpToTheCornerOffsets()
        {
            Art.Register();
            Transform loading = new GameObject("Loading").transform;
            Art.atlas.CreateSpriteObject(Art.blank, 2, loading);
            Sprite sprite = loading.GetChild(0).GetComponent<Sprite>();
            sprite.ChangeFrame(Art.blank, true, true);
            float half = sprite.frame.textureRect.height;
            Vector2[] uvs = (Vector2[])sprite.frame.uvRect.Clone();

            // The bar half full, as the loading scene draws it, leaves the atlas frame as it was.
            sprite.ProgressBar(Sprite.ProgressDirection.Bottom, 0.5f);
            Assert.Equal(uvs, sprite.frame.uvRect);
            sprite.ProgressBar(Sprite.ProgressDirection.Bottom, 1);

            // A corner offset is stored as the percentage that gives it back, and full bars reach it.
            sprite.UpdateVerticesAppendix(Sprite.Vertex.LeftTop, new Vector3(0, 2, 0), true, true);
            Assert.Equal(new Vector2(0, 1 + 2 / (2 * half)), sprite.MeshVerticesAppendixPercent[0]);
            Assert.Equal(half + 2, sprite.MeshVertices[0].y);
            sprite.UpdateVerticesAppendix(Sprite.Vertex.LeftBottom, new Vector3(0, 3, 0), false, true);
            Assert.Equal(-half + 3, sprite.MeshVertices[3].y);
        }

        [Fact]
        public void ARotatedFrameTakesItsUvsFromTheAtlasHeight()
        {
            SpriteAssetFrame frame = new SpriteAssetFrame("f", "{\"x\":0,\"y\":0,\"w\":32,\"h\":64}", "true", "false",
                "{\"x\":0,\"y\":0,\"w\":32,\"h\":64}", "{\"w\":32,\"h\":64}");
            frame.RecalculateUVRect(512, 256);
            Assert.Equal(new Vector2(64f / 512, 1), frame.uvRect[0]);
            Assert.Equal(new Vector2(0, 1 - 32f / 256), frame.uvRect[2]);
        }
    }
}
