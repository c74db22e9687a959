/*
 * Checks the path, tween and console tools outside any scene: each test builds its objects with
 * Build, calls Build.Finish, then steps the engine loop frame by frame and compares positions,
 * scales, mesh data or command results. The constructor and Dispose reset the loop so each test
 * starts and ends on an empty world. The timings below work out to 30 frames per half second.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CydaLin.Paths;
using CydaLin.Tween;
using Host;
using Sakura.Core.DebugTools;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The path and tween tools (J30) and the console's commands on objects as a scene holds them,
    /// frames stepped one by one.
    /// </summary>
    public class ToolTests : IDisposable
    {
        public ToolTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Step();
            }
        }

        private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");
        }

        private static List<Vector3> Nodes(BasePath path)
        {
            FieldInfo points = typeof(BasePath).GetField("points", BindingFlags.Instance | BindingFlags.NonPublic);
            // The private points list is copied into a new list, so a later Generate cannot change
            // a snapshot taken before it.
            return new List<Vector3>((List<Vector3>)points.GetValue(path));
        }

        [Fact]
        public void APegJumpsAlongItsBezierPathInItsTransitionTime()
        {
            GameObject jump = Build.Object("Jump", position: new Vector3(1f, 0f, 0f));
            // The points are offsets from the object at (1, 0, 0), so the ends land at (1, 0, 0)
            // and (3, 0, 0). Halfway, the curve with control point (1, 2, 0) is at height 2 × 0.5
            // × 0.5 × 2 = 1, hence (2, 1, 0).
            BezierPath path = Build.Add<BezierPath>(jump, ("points", new List<Vector3> { new(0f, 0f, 0f), new(1f, 2f, 0f), new(2f, 0f, 0f) }));
            GameObject peg = Build.Object("Peg", position: new Vector3(1f, 0f, 0f));
            MoveAlongPathWithSpeed move = Build.Add<MoveAlongPathWithSpeed>(peg, ("path", path), ("transitionTime", 0.5f), ("move", true));
            Build.Finish();

            Frames(15);
            Near(new Vector3(2f, 1f, 0f), peg.transform.position);
            Frames(15);
            Near(new Vector3(3f, 0f, 0f), peg.transform.position);
            Assert.Equal(path.length, move.distance, 3);
        }

        [Fact]
        public void ATweenPlayerPlaysCustomTweenSizeAndRestoresIt()
        {
            GameObject peg = Build.Object("Peg");
            Build.Add<CustomTweenSize>(peg, ("from", 2f), ("to", 4f));
            TweenPlayer player = Build.Add<TweenPlayer>(peg, ("duration", 0.5f));
            Build.Finish();

            // Fifteen frames are half of the 0.5 s, so the size is midway from 2 to 4. The
            // sixteenth frame of the next call is one past the end and lets the player finish and
            // switch itself off.
            Frames(15);
            Near(new Vector3(3f, 3f, 3f), peg.transform.localScale);
            Frames(16);
            Near(new Vector3(4f, 4f, 4f), peg.transform.localScale);
            Assert.False(player.enabled);
            player.Restore();
            Assert.Equal(Vector3.one, peg.transform.localScale);
        }

        [Fact]
        public void ATweenPlayerPingPongsTweenTestOnAnotherObject()
        {
            GameObject target = Build.Object("Target", position: new Vector3(3f, 0f, 0f));
            TweenTest test = Build.Add<TweenTest>(target);
            GameObject playerObject = Build.Object("Tween Player");
            TweenPlayer player = Build.Add<TweenPlayer>(playerObject, ("animations", new List<CydaLin.Tween.Tweener.TweenAnimation> { test }),
                ("playMode", PlayMode.PlayForever), ("wrapMode", CydaLin.Tween.WrapMode.PingPong));
            Build.Finish();

            // Played in ping-pong forever, the target reaches (0, 5, 0) at 60 frames and is
            // halfway back at 90. Restore returns it to where it was built.
            Frames(30);
            Near(new Vector3(0f, 2.5f, 0f), target.transform.position);
            Frames(30);
            Near(new Vector3(0f, 5f, 0f), target.transform.position);
            Frames(30);
            Near(new Vector3(0f, 2.5f, 0f), target.transform.position);
            player.Restore();
            Assert.Equal(new Vector3(3f, 0f, 0f), target.transform.position);
        }

        [Fact]
        public void CreateRandomPathGivesItsCardinalPathRandomNodesAroundTheAxis()
        {
            GameObject track = Build.Object("Track");
            CreateRandomPath creator = Build.Add<CreateRandomPath>(track);
            Build.Finish();
            CardinalPath path = track.GetComponent<CardinalPath>();

            creator.Generate();
            List<Vector3> nodes = Nodes(path);
            Assert.Equal(16, nodes.Count);
            for (int i = 0; i < nodes.Count; i++)
            {
                float radius = new Vector2(nodes[i].x, nodes[i].z).magnitude;
                // Node i should point i × 360/16 degrees around the y axis. For example, node 4 at
                // 90° lies along +z, so its x and z divided by the radius give (0, 0, 1).
                float radian = i * Mathf.PI * 2f / 16f;
                Assert.InRange(radius, 25f, 55f);
                Assert.InRange(nodes[i].y, 0f, 10f);
                Near(new Vector3(Mathf.Cos(radian), 0f, Mathf.Sin(radian)), new Vector3(nodes[i].x / radius, 0f, nodes[i].z / radius), 0.001f);
            }
            // The path ends on its last node and does not close back to node 0.
            Near(nodes[15], path.GetPointAtDistance(path.length));
            creator.Generate();
            // A second run draws new random nodes, which the copied snapshot lets the test
            // compare.
            Assert.NotEqual(nodes, Nodes(path));
        }

        [Fact]
        public void BuildMeshAlongPathBuildsAStripAroundTheBend()
        {
            GameObject road = Build.Object("Road");
            BezierPath path = Build.Add<BezierPath>(road, ("points", new List<Vector3> { new(0f, 0f, 0f), new(10f, 0f, 0f), new(10f, 0f, 10f) }));
            GameObject builder = Build.Object("Builder");
            Build.Add<MoveAlongPath>(builder, ("path", path), ("rotationOrientation", RotationOrientation.ForwardTangent));
            BuildMeshAlongPath build = Build.Add<BuildMeshAlongPath>(builder);
            Build.Finish();

            build.Build();
            Mesh mesh = road.GetComponent<MeshFilter>().sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Assert.InRange(vertices.Length / 2, 15, 40);
            // Vertices come in pairs across the strip, and each step between pairs makes two
            // triangles, six indices. So 20 pairs give 19 × 6 = 114.
            Assert.Equal((vertices.Length / 2 - 1) * 6, mesh.triangles.Length);
            // The strip is six wide. At the start the path heads along x, so the pair sits at z
            // ±3. At the end it heads along z, so the pair sits at x 10 ± 3.
            Near(new Vector3(0f, 0f, 3f), vertices[0], 0.15f);
            Near(new Vector3(0f, 0f, -3f), vertices[1], 0.15f);
            Near(new Vector3(7f, 0f, 10f), vertices[^2], 0.15f);
            Near(new Vector3(13f, 0f, 10f), vertices[^1], 0.15f);
            Assert.Equal(path.length * 0.1f, mesh.uv[^1].x, 3);
        }

        [Fact]
        public void DragAlongPathPushesTheObjectWhileTheMouseIsHeld()
        {
            GameObject camera = Build.Object("Main Camera", position: new Vector3(0f, 0f, -10f));
            camera.tag = "MainCamera";
            Build.Add<Camera>(camera);
            GameObject rail = Build.Object("Rail");
            BezierPath path = Build.Add<BezierPath>(rail, ("points", new List<Vector3> { new(-4f, 0f, 0f), new(4f, 0f, 0f) }));
            GameObject bead = Build.Object("Bead");
            // A distance of 4 on a rail from x = -4 to 4 puts the bead at the origin, which the
            // first 30 frames confirm.
            MoveAlongPathPhysics move = Build.Add<MoveAlongPathPhysics>(bead, ("path", path), ("_distance", 4f));
            DragAlongPath drag = Build.Add<DragAlongPath>(bead);
            Build.Finish();

            Frames(30);
            Near(Vector3.zero, bead.transform.position);
            // Holding the button 400 pixels right of the origin's screen point pulls the bead
            // right, while it stays on the rail at y 0.
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(Vector3.zero) + new Vector3(400f, 0f, 0f));
            Input.SetMouseButtonHeld(0, true);
            Frames(20);
            Assert.InRange(bead.transform.position.x, 0.5f, 3.9f);
            Assert.Equal(0f, bead.transform.position.y, 3);
            Input.SetMouseButtonHeld(0, false);
            Frames(1);
            // One frame after release, the force on the bead equals the drag's gravity.
            Assert.Equal(drag.gravity, move.force);
        }

        [Fact]
        public void TheConsoleRunsARegisteredCommandWithItsWords()
        {
            string[] received = null;
            DebugCommands.Instance.AddCommand("echo", args => received = args, "Repeats its words.");
            Assert.True(DebugCommands.Instance.ExecuteCommand(new[] { "echo", "sakura" }));
            // The handler gets every word, the command name included, and the history keeps them
            // joined by a space.
            Assert.Equal(new[] { "echo", "sakura" }, received);
            Assert.Equal("echo sakura", DebugCommands.Instance.CommandHistory[^1]);
            Assert.False(DebugCommands.Instance.ExecuteCommand(new[] { "nothing" }));
            // The console instance is shared, so the command is removed to leave no echo for later
            // tests.
            DebugCommands.Instance.RemoveCommand("echo");
        }
    }
}
