/*
 * A mesh effect that replaces a Simple Image's quad with the sprite's own polygon mesh. It reads
 * two opposite corners of the quad Unity generated and places each sprite vertex inside that
 * rectangle by its position within the sprite bounds. It then copies the UVs and triangle indices
 * from the sprite and rewrites the vertex buffer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/PolygonImage", 16), RequireComponent(typeof(Image))]
    public class PolygonImage : BaseMeshEffect
    {
        protected PolygonImage()
        { ;}
        public override void ModifyMesh(VertexHelper vh)
        {
            Image targetImage = this.GetComponent<Image>();
            // Only Simple images are reshaped; sliced, tiled and filled images keep their normal
            // mesh.
            if (targetImage.type != Image.Type.Simple)
            {
                return;
            }

            Sprite overrideSprite = targetImage.overrideSprite;
            if (overrideSprite == null)
            {
                return;
            }

            // A sprite with exactly six triangle indices, which is two triangles, keeps the
            // default quad.
            if (overrideSprite.triangles.Length == 6)
                return;

            // Unity likes to send various size buffers around, this seems to correspond to the max
            // reasonable amount of vertices
            if (vh.currentVertCount != 4)
            {
                return;
            }

            // Get bounding rect, x -> y, left to right, y -> x top to bottom
            UIVertex v = default(UIVertex);
            // Vertices 0 and 2 are used as opposite corners of the quad, so lerping between them
            // spans the whole drawn rect.
            vh.PopulateUIVertex(ref v, 0);
            Vector2 lefttop = v.position;

            vh.PopulateUIVertex(ref v, 2);
            Vector2 rightbottom = v.position;

            int vertexCount = overrideSprite.vertices.Length;
            List<UIVertex> verts = new List<UIVertex>(vertexCount);

            Vector2 center = overrideSprite.bounds.center;

            // This is the inverse of the bounds size, so (vertex - center) * posRatio + 0.5 maps
            // the sprite bounds onto 0..1. For example, with bounds 2 wide centered at 0, a vertex
            // at x=0.5 gives 0.5*0.5+0.5 = 0.75.
            Vector2 posRatio = new Vector2( 1f / overrideSprite.bounds.size.x, 1f / overrideSprite.bounds.size.y);
            

            float xratio, yratio;
            for (int i = 0; i < vertexCount; i++)
            {
                v = new UIVertex();
                xratio = (overrideSprite.vertices[i].x - center.x)*posRatio.x + 0.5f;
                yratio = (overrideSprite.vertices[i].y - center.y) * posRatio.y + 0.5f;


                v.position = new Vector2(Mathf.Lerp(lefttop.x, rightbottom.x, xratio),
                                         Mathf.Lerp(lefttop.y,rightbottom.y, yratio));
        
                // Every vertex takes the Image tint. The UVs come from the sprite in the same
                // index order, so the texture stays aligned with the vertices.
                v.color = targetImage.color;
                v.uv0 = overrideSprite.uv[i];
                verts.Add(v);

            }

            
            int triangleCount = overrideSprite.triangles.Length;
            List<int> tris = new List<int>(triangleCount);
            for (int i = 0; i < triangleCount; i++)
            {
                tris.Add(overrideSprite.triangles[i]);
            }

            // Clearing first drops the four quad vertices. The triangle indices point into verts,
            // which follows the sprite's vertex order.
            vh.Clear();
            vh.AddUIVertexStream(verts, 
                                  tris);
        }
    }
} // namespace UnityEngine.UI
