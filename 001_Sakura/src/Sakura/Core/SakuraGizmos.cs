/*
 * Static wrappers over Unity's Gizmos and Debug drawing calls. Each is Conditional on
 * DEBUG_MASTER, so where a caller's build lacks that symbol the call and the evaluation of its
 * arguments are removed. The Gizmos-based methods share Unity's static Gizmos.color, so a color
 * set by one call carries into every later call that takes none. DrawWirePrism builds a box
 * outline from twelve lines around a center.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Sakura.Core
{
	/// <summary>
	/// Gizmos-based members draw only when called from an OnDrawGizmos or OnDrawGizmosSelected
	/// callback. The DrawRay forms go through Debug and can be called from ordinary update code.
	/// </summary>
	public static class SakuraGizmos 
	{
        #region Lines

        // Methods relating to the drawing of solid Lines.

		[Conditional ("DEBUG_MASTER")]
		public static void DrawLine (Vector3 start, Vector3 end)
		{
		}

        /// <summary>
        /// Sets Gizmos.color and leaves it set, so later colorless calls such as DrawCube,
        /// DrawSphere or the mesh draws use this color too.
        /// </summary>
        [Conditional ("DEBUG_MASTER")]
        public static void DrawLine (Vector3 start, Vector3 end, Color color)
        {
			Gizmos.color = color;
			Gizmos.DrawLine (start, end);
        }

        #endregion
        #region Rays

        // Methods relating to the drawing of solid Rays.

		[Conditional ("DEBUG_MASTER")]
		public static void DrawRay (Vector3 start, Vector3 dir)
		{
			// Debug.DrawRay draws from start to start + dir, so the length of dir is the length of
			// the line: start (0,0,0) with dir (0,2,0) gives a two-unit line straight up.
			Debug.DrawRay (start, dir);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawRay (Vector3 start, Vector3 dir, Color color)
		{
			Debug.DrawRay (start, dir, color);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawRay (Vector3 start, Vector3 dir, Color color, float duration)
		{
			// duration is in seconds; with 0 the ray shows for a single frame.
			Debug.DrawRay (start, dir, color, duration);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawRay (Vector3 start, Vector3 dir, [UnityEngine.Internal.DefaultValue ("Color.white")] Color color, [UnityEngine.Internal.DefaultValue ("0.0f")] float duration, [UnityEngine.Internal.DefaultValue ("true")] bool depthTest)
		{
			// depthTest decides whether nearer objects hide the ray. The DefaultValue attributes
			// record the defaults Debug.DrawRay uses.
			Debug.DrawRay (start, dir, color, duration, depthTest);
		}

        #endregion
        #region Cube

        // Methods relating to the drawing of cubes.

		[Conditional ("DEBUG_MASTER")]
		public static void DrawCube (Vector3 center, Vector3 size)
		{
			// Draws in the current Gizmos.color, which this class changes only in the colored
			// DrawLine and in DrawWirePrism.
			Gizmos.DrawCube (center, size);
		}

		/// <summary>
		/// size is the full edge length on each axis, unlike sidesSizes in DrawWirePrism, which is
		/// measured from the center.
		/// </summary>
		[Conditional ("DEBUG_MASTER")]
		public static void DrawWireCube (Vector3 center, Vector3 size)
		{
			Gizmos.DrawWireCube (center, size);
		}

        #endregion
        #region Frustum

        // Methods relating to the drawing Frustums.

		[Conditional ("DEBUG_MASTER")]
		public static void DrawFrustum (Vector3 center, float fov, float maxRange, float minRange, float aspect)
		{
			// The frustum's apex sits at center, and its facing comes from the current
			// Gizmos.matrix, which nothing here sets.
			Gizmos.DrawFrustum (center, fov, maxRange, minRange, aspect);
		}

        #endregion
        #region Texture

        // Methods relating to the drawing of Textures

		[Conditional ("DEBUG_MASTER")]
		public static void DrawGUITexture (Rect screenRect, Texture texture)
		{
			Gizmos.DrawGUITexture (screenRect, texture);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawGUITexture (Rect screenRect, Texture texture, Material mat)
		{
			Gizmos.DrawGUITexture (screenRect, texture, mat);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawGUITexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
			// The four borders are pixel margins of the texture that are not stretched when the
			// rect is scaled.
			Gizmos.DrawGUITexture (screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawGUITexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
		{
			Gizmos.DrawGUITexture (screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder, mat);
		}

        #endregion
        #region Icons

        // Methods relating to the drawing of Icons.

		[Conditional ("DEBUG_MASTER")]
		public static void DrawIcon (Vector3 center, string name, bool allowScaling = true)
		{
			// name is looked up as an image in the project's Assets/Gizmos folder. allowScaling
			// lets the icon change size with camera distance.
			Gizmos.DrawIcon (center, name, allowScaling);
		}

        #endregion
        #region Meshes

        // Methods relating to the drawing of Meshes.

		[Conditional ("DEBUG_MASTER")]
		public static void DrawMesh (Mesh mesh)
		{
			// Draws in the current Gizmos.color. The overloads below add position, rotation and
			// scale, and the submeshIndex forms draw only that submesh.
			Gizmos.DrawMesh (mesh);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawMesh (Mesh mesh, Vector3 position)
		{
			Gizmos.DrawMesh (mesh, position);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation)
		{
			Gizmos.DrawMesh (mesh, position, rotation);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Gizmos.DrawMesh (mesh, position, rotation, scale);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawMesh (Mesh mesh, int submeshIndex)
		{
			Gizmos.DrawMesh (mesh, submeshIndex);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawWireMesh (Mesh mesh)
		{
			// The wire variants mirror the solid ones above but draw only the mesh's edges.
			Gizmos.DrawWireMesh (mesh);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawWireMesh (Mesh mesh, Vector3 position)
		{
			Gizmos.DrawWireMesh (mesh, position);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawWireMesh (Mesh mesh, Vector3 position, Quaternion rotation)
		{
			Gizmos.DrawWireMesh (mesh, position, rotation);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawWireMesh (Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Gizmos.DrawWireMesh (mesh, position, rotation, scale);
		}

		[Conditional ("DEBUG_MASTER")]
		public static void DrawWireMesh (Mesh mesh, int submeshIndex)
		{
			Gizmos.DrawWireMesh (mesh, submeshIndex);
		}

        #endregion
        #region Prisms

        [Conditional ("DEBUG_MASTER")]
        public static void DrawWirePrism (Vector3 sidesSizes)
		{
		}

        [Conditional ("DEBUG_MASTER")]
        public static void DrawWirePrism (Vector3 sidesSizes, Vector3 center)
		{
		}

        [Conditional ("DEBUG_MASTER")]
        public static void DrawWirePrism (Color designatedColor, Vector3 sidesSizes)
		{
		}

        /// <summary>
        /// Draws a wire prism where the empty parameter is the only one set, but the user can decide where the prism will be and which color it will have.
        /// </summary>
        /// <param name="designatedColor">A representation of the desired color of the prism.</param>
        /// <param name="sidesSizes">A vector containing information about the required height, width and depth of the prism.</param>
        /// <param name="center">The center position of the prism.</param>
        [Conditional ("DEBUG_MASTER")]
        public static void DrawWirePrism (Color designatedColor, Vector3 sidesSizes, Vector3 center)
        {
            // The color stays set for later calls. sidesSizes is measured from center to each
            // face, so the box spans twice it: center (0,0,0) with sidesSizes (1,2,3) gives
            // corners (-1,-2,-3) to (1,2,3), a 2 by 4 by 6 box. A negative component yields the
            // same outline.
            Gizmos.color = designatedColor;

            // the first 4 lines are for the bottom of the prism
            Gizmos.DrawLine (new Vector3 (center.x + sidesSizes.x, center.y - sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x + sidesSizes.x, center.y - sidesSizes.y, center.z + sidesSizes.z));
            Gizmos.DrawLine (new Vector3 (center.x - sidesSizes.x, center.y - sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x - sidesSizes.x, center.y - sidesSizes.y, center.z + sidesSizes.z));
            // The two edges above run along z at x = ±sidesSizes.x. This edge and the next run
            // along x at z = ±sidesSizes.z, closing the bottom rectangle.
            Gizmos.DrawLine (new Vector3 (center.x - sidesSizes.x, center.y - sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x + sidesSizes.x, center.y - sidesSizes.y, center.z - sidesSizes.z));
            Gizmos.DrawLine (new Vector3 (center.x + sidesSizes.x, center.y - sidesSizes.y, center.z + sidesSizes.z), new Vector3 (center.x - sidesSizes.x, center.y - sidesSizes.y, center.z + sidesSizes.z));

            // the next 4 lines are for the top
            Gizmos.DrawLine (new Vector3 (center.x + sidesSizes.x, center.y + sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x + sidesSizes.x, center.y + sidesSizes.y, center.z + sidesSizes.z));
            Gizmos.DrawLine (new Vector3 (center.x - sidesSizes.x, center.y + sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x - sidesSizes.x, center.y + sidesSizes.y, center.z + sidesSizes.z));
            Gizmos.DrawLine (new Vector3 (center.x - sidesSizes.x, center.y + sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x + sidesSizes.x, center.y + sidesSizes.y, center.z - sidesSizes.z));
            Gizmos.DrawLine (new Vector3 (center.x + sidesSizes.x, center.y + sidesSizes.y, center.z + sidesSizes.z), new Vector3 (center.x - sidesSizes.x, center.y + sidesSizes.y, center.z + sidesSizes.z));

            // the last 4 lines are for the sides
            Gizmos.DrawLine (new Vector3 (center.x + sidesSizes.x, center.y - sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x + sidesSizes.x, center.y + sidesSizes.y, center.z - sidesSizes.z));
            // Each vertical edge joins a bottom corner to the top corner directly above it, one
            // edge per corner.
            Gizmos.DrawLine (new Vector3 (center.x + sidesSizes.x, center.y - sidesSizes.y, center.z + sidesSizes.z), new Vector3 (center.x + sidesSizes.x, center.y + sidesSizes.y, center.z + sidesSizes.z));
            Gizmos.DrawLine (new Vector3 (center.x - sidesSizes.x, center.y - sidesSizes.y, center.z + sidesSizes.z), new Vector3 (center.x - sidesSizes.x, center.y + sidesSizes.y, center.z + sidesSizes.z));
            Gizmos.DrawLine (new Vector3 (center.x - sidesSizes.x, center.y - sidesSizes.y, center.z - sidesSizes.z), new Vector3 (center.x - sidesSizes.x, center.y + sidesSizes.y, center.z - sidesSizes.z));
        }

        #endregion
        #region Spheres

        // Methods releating to the drawing of spheres

        [Conditional ("DEBUG_MASTER")]
        public static void DrawSphere (Vector3 center, float radius)
		{
			// Draws a solid sphere in the current Gizmos.color. radius runs from center to the
			// surface.
			Gizmos.DrawSphere (center, radius);
		}

        [Conditional ("DEBUG_MASTER")]
        public static void DrawWireSphere (Vector3 center, float radius)
		{
			Gizmos.DrawWireSphere (center, radius);
		}

        #endregion
    }
}
