using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Briteto
{
    /// <summary>
    /// Level border
    /// </summary>
    public class LevelBorder : BritetoBehaviour
    {
        /// <summary>
        /// Written by GenerateMesh on each CreateBorder call and copied into borderTilesEncompassed
        /// by InitialiseBorder, so InitialiseBorder must run after the matching CreateBorder and
        /// before the next one, or the material tiling uses another border's count.
        /// </summary>
        static int tilesEncompassed; //helps on tiling the border material

        private MeshRenderer meshRenderer;
        private Material borderMaterial;
        private Character playerCharacter;

        int borderTilesEncompassed;

        public LevelBorder() : base() { /* Default constructor */ }

        public void InitialiseBorder()
        {
            // Snapshot the shared static now, because the material is only set after an async
            // load, by which time another border may have overwritten it.
            borderTilesEncompassed = tilesEncompassed;
            StartCoroutine(InitialiseBorderCoroutine());
        }

        private IEnumerator InitialiseBorderCoroutine()
        {
            meshRenderer = GetComponent<MeshRenderer>();
            playerCharacter = FlipperManager.Instance.PlayerCharacter;

            // Registration for updates waits until the material is loaded, so UpdateScript never
            // touches a renderer without the border material.
            yield return StartCoroutine(GetBorderMaterial());

            BritetoBehaviourManager.AddUpdate(this);
        }

        private IEnumerator GetBorderMaterial()
        {
	
			ResourceRequest req = Resources.LoadAsync("Materials/Border/BorderArt");
			yield return req;
			borderMaterial = req.asset as Material;
			meshRenderer.material = borderMaterial;
            // One texture repeat per vertex column along the border, e.g. a 10 unit border at
            // interval 2 gives 6 columns and a scale of 6 across.
            meshRenderer.material.mainTextureScale = new Vector3(borderTilesEncompassed, 1);
        }

        // Update is called once per frame
        public override void UpdateScript()
        {
            // Skips the per-frame shader update for borders off screen.
            if (!meshRenderer.isVisible)
            {
                return;
            }

            //characterpos is player center
            meshRenderer.material.SetVector("_CharacterPos", playerCharacter.CenterPosition);
        }

        /// <summary>
        /// Method to generate new border
        /// </summary>
        /// <param name="startPosition">Starting point of our border</param>
        /// <param name="endPosition">Ending point of our border</param>
        public static GameObject CreateBorder(Vector3 startPosition, Vector3 endPosition)
        {
            //create new border object and add necessary components
            GameObject borderObject = new GameObject("Border");
            MeshFilter meshFilter = borderObject.AddComponent<MeshFilter>();
            MeshRenderer borderRenderer = borderObject.AddComponent<MeshRenderer>();
            float distance = Vector3.Distance(startPosition, endPosition);
            // Vertex columns every 2 units, with the strip extending 0.25 above and below the
            // line, so the total height is 0.5.
            meshFilter.mesh = GenerateMesh(distance, 2, 0.25f);
            borderObject.transform.position = startPosition;
            // The mesh is built along local +X, so rotating about Z by the angle from start to end
            // lines it up with the segment.
            borderObject.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(endPosition.y - startPosition.y, endPosition.x - startPosition.x) * Mathf.Rad2Deg);

            return borderObject;
        }

        /// <summary>
        /// Method to generate border mesh.
        /// </summary>
        private static Mesh GenerateMesh(float distance, float vertexInterval, float meshHeight)
        {
            List<Vector3> meshVertices = new List<Vector3>();
            List<int> meshTriangles = new List<int>();
            List<Vector2> uvList = new List<Vector2>();

            // Integer division truncates, so the last column can fall short of the end point; e.g.
            // distance 5 at interval 2 gives 3 columns reaching x = 4. A distance of zero still
            // gives one column and so no triangles.
            tilesEncompassed = (int)(distance / vertexInterval) + 1;
            Vector3 heightVector = new Vector3(0, meshHeight, 0);

            for (int i = 0; i < tilesEncompassed; i++)
            {
                float localX = i * vertexInterval;
                Vector3 localPosition = new Vector3(localX, 0);
                meshVertices.Add(localPosition + heightVector);
                meshVertices.Add(localPosition - heightVector);

                // Divides the column index by the column count, so U runs from 0 to (n-1)/n and,
                // with the material's column-count scale, the texture repeats once per column.
                uvList.Add(new Vector2((float)i / tilesEncompassed, 1));
                uvList.Add(new Vector2((float)i / tilesEncompassed, 0));
            }

            // Each vertex except the last two starts one triangle, giving two triangles per quad
            // between adjacent columns.
            for (int v = 0; v < meshVertices.Count - 2; v++)
            {
                // Alternates 1 and 2 between even (top) and odd (bottom) vertices, so the winding
                // stays consistent: even v gives (v, v+2, v+1), odd v gives (v, v+1, v+2).
                int clockwiseOffset = v % 2 + 1;
                meshTriangles.Add(v);
                meshTriangles.Add(v + (3 - clockwiseOffset));
                meshTriangles.Add(v + clockwiseOffset);
            }

            Mesh mesh = new Mesh();
            mesh.vertices = meshVertices.ToArray();
            mesh.triangles = meshTriangles.ToArray();
            mesh.uv = uvList.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            // Must come after the vertices, triangles and uv are all assigned, since it may
            // reorder vertex data.
            mesh.Optimize();
            return mesh;
        }
        protected override void OnEnable() { /* Do nothing */ }
        protected override void OnDisable() { /* Do nothing */ }
    }
}
