/*
 * Checks the smaller utilities: PathCreater's directory walking and path rewriting, the reuse
 * order and Show/Hide hooks of Pool, the three MonoSingleInstance variants, and DebugHelper's
 * category prefixes on console output. Each test stands alone and uses m_root from the base class
 * as its scratch folder.
 */
using System;
using System.IO;
using UnityCommon.DebugTools;
using UnityCommon.SingleInstance;
using UnityEngine;
using Xunit;

namespace UnityCommon.Tests
{
    public class ToolTests : EngineTest
    {
        [Fact]
        public void PathCreaterWalksAndEditsATree()
        {
            string root = Path.Combine(m_root, "tree");
            // Only the directories of a path ending in a file name are created; the file itself is
            // not.
            PathCreater.CreatePathHaveFileName(root + "/a/b/c.txt");
            Assert.True(Directory.Exists(root + "/a/b"));
            Assert.False(File.Exists(root + "/a/b/c.txt"));
            File.WriteAllText(root + "/a/b/c.txt", "");
            File.WriteAllText(root + "/a/d.meta", "");
            File.WriteAllText(root + "/e.txt", "");

            string[] dirs = PathCreater.GetDirs(root);
            // Per this assertion, GetDirs lists subdirectories depth first and puts the root last.
            Assert.Equal(new[] { root + "/a", root + "/a/b", root }, dirs);
            string[] files = PathCreater.RemovePathBySuffix(PathCreater.GetFiles(dirs), ".meta");
            // The .meta file is filtered out, and ReplacePaths swaps the root prefix for R on each
            // remaining path.
            Assert.Equal(new[] { "R/a/b/c.txt", "R/e.txt" }, PathCreater.ReplacePaths(files, root, "R"));
        }

        /// <summary>
        /// Counts calls to each Pool hook so the test can check how often objects are made, shown
        /// and hidden.
        /// </summary>
        private class CountingPool : Pool<object>
        {
            public int m_created;
            public int m_shown;
            public int m_hidden;

            protected override object Create()
            {
                m_created++;
                return new object();
            }

            protected override void Hide(object t)
            {
                m_hidden++;
            }

            protected override void Show(object t)
            {
                m_shown++;
            }
        }

        [Fact]
        public void PoolSpawnsWhatWasFreedLastFirst()
        {
            CountingPool pool = new CountingPool();
            object a = pool.Spawn();
            object b = pool.Spawn();
            pool.Free(a);
            pool.Free(b);
            // Freeing null is accepted and neither hides nor stores anything, as the counts below
            // show.
            pool.Free(null);

            // Freed objects come back last-in-first-out: b, then a, then a fresh third object.
            Assert.Same(b, pool.Spawn());
            Assert.Same(a, pool.Spawn());
            Assert.NotSame(a, pool.Spawn());
            Assert.Equal(3, pool.m_created);
            // Show runs on every Spawn, whether new or reused, so five spawns give 5. Only the two
            // non-null frees call Hide, giving 2.
            Assert.Equal(5, pool.m_shown);
            Assert.Equal(2, pool.m_hidden);
        }

        private class Solo : MonoSingleInstance<Solo>
        {
        }

        private class Kept : MonoSingleInstanceDontDestroy<Kept>
        {
        }

        private class Waiting : MonoSingleInstanceNoCreate<Waiting>
        {
        }

        [Fact]
        public void SingletonsCreateOrWaitForTheirObject()
        {
            // Reading instance creates a GameObject named after the type for both creating
            // variants, and GetInstance returns the same component.
            Assert.Equal("Solo", Solo.instance.gameObject.name);
            Assert.Same(Solo.instance, Solo.GetInstance());
            Assert.Equal("Kept", Kept.instance.gameObject.name);
            Assert.Same(Kept.instance, Kept.GetInstance());

            // The NoCreate variant stays null until a component is added by hand, which then
            // becomes the instance. It is compared with == so Unity's overloaded equality applies.
            Assert.True(Waiting.instance == null);
            Waiting waiting = new GameObject().AddComponent<Waiting>();
            Assert.Same(waiting, Waiting.instance);
        }

        [Fact]
        public void DebugHelperWritesTheCategory()
        {
            // Console is redirected to capture output, and the finally block restores the
            // originals even if a call throws.
            TextWriter output = Console.Out;
            TextWriter error = Console.Error;
            StringWriter logged = new StringWriter();
            StringWriter errors = new StringWriter();
            Console.SetOut(logged);
            Console.SetError(errors);
            try
            {
                DebugHelper.Log(DebugTypeEnum.PathLog, "found");
                DebugHelper.LogError(DebugTypeEnum.NetWorkLog, "lost", false);
                // With the last argument true, a stack trace follows the message, which is why the
                // lines after the second must contain this test's name.
                DebugHelper.LogError(DebugTypeEnum.Skill, "traced", true);
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
            }

            Assert.Equal("[PathLog] found", logged.ToString().Trim());
            string[] lines = errors.ToString().Split('\n');
            Assert.Equal("[NetWorkLog] lost", lines[0].Trim());
            Assert.Equal("[Skill] traced", lines[1].Trim());
            Assert.Contains(nameof(DebugHelperWritesTheCategory), string.Join("\n", lines, 2, lines.Length - 2));
        }
    }
}
