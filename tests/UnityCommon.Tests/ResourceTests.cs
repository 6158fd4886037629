/*
 * Exercises the resource layer through its public calls: ResourceSystem.Init reads a built-in path
 * list, and also a downloaded one in the persistent folder when s_InitSteam is set, then reports
 * success through a callback. After that, ResourcePathHelper.GetPath resolves names.
 * CreateResource and DownloadWork finish over later frames, so each test writes its input files
 * first. It then pumps frames with Run until a callback has fired before asserting. The Load and
 * Bundle helpers at the end wrap that wait-for-callback pattern and build zip files that are
 * loaded as asset bundles.
 */
using System.IO;
using System.IO.Compression;
using UnityCommon.ResLoader;
using UnityEngine;
using Xunit;

namespace UnityCommon.Tests
{
    public class ResourceTests : EngineTest
    {
        [Fact]
        public void PathListResolvesEachType()
        {
            // Entries are name|path|type. Per the assertions below, type 1 keeps the stored path
            // as is, while types 2 and 3 become file URLs under the persistent data folder.
            WritePathList(BuiltIn("ResourcePathList.xml"), "a|stored/a|1", "b|b.wav|2", "c|c.wav|3");
            bool? reported = null;

            // Without s_InitSteam, Init completes at once: it returns true and the callback has
            // already run before the next assertion.
            Assert.True(ResourceSystem.Init(ok => reported = ok));

            Assert.True(reported);
            Assert.Equal("stored/a", ResourcePathHelper.GetPath("a").Path);
            Assert.Equal("file:///" + Application.persistentDataPath + "/b.wav", ResourcePathHelper.GetPath("b").Path);
            Assert.Equal("file:///" + Application.persistentDataPath + "/c.wav", ResourcePathHelper.GetPath("c").Path);
            // A name absent from the list gives null rather than an entry.
            Assert.Null(ResourcePathHelper.GetPath("unknown"));
        }

        [Fact]
        public void MissingOrEmptyPathListReportsFalse()
        {
            bool? reported = null;
            // With no path list written at all, both the return value and the callback report
            // false.
            Assert.False(ResourceSystem.Init(ok => reported = ok));
            Assert.False(reported);

            // A list file with zero entries counts as failure, just like a missing one.
            WritePathList(BuiltIn("ResourcePathList.xml"));
            reported = null;
            Assert.False(ResourceSystem.Init(ok => reported = ok));
            Assert.False(reported);
        }

        [Fact]
        public void DownloadedPathListMergesEntriesWhoseFileExists()
        {
            WritePathList(BuiltIn("ResourcePathList.xml"), "a|a|1", "b|b|1");
            // The downloaded list overrides a only because a.wav exists. Entry b names a file that
            // is never written, so b keeps its built-in entry, and c is added because c.txt
            // exists.
            WritePathList(Persistent("ResourcePathList.xml"), "a|a.wav|2", "b|gone.wav|2", "c|c.txt|3");
            File.WriteAllText(Persistent("a.wav"), "");
            File.WriteAllText(Persistent("c.txt"), "");
            // Setting s_InitSteam makes Init also read the downloaded list, which finishes over
            // later frames rather than inside the call.
            ResourceSystem.s_InitSteam = true;
            bool? reported = null;

            // Init is called once with a null callback before the call under test, so a null
            // callback must be accepted.
            ResourceSystem.Init(null);
            Assert.True(ResourceSystem.Init(ok => reported = ok));
            // In this mode the result is not reported during Init; Run pumps frames until the
            // callback sets it.
            Assert.Null(reported);
            Run(() => reported != null);

            Assert.True(reported);
            Assert.Equal(ResourceType.Type_Stream, ResourcePathHelper.GetPath("a").Type);
            Assert.Equal("file:///" + Application.persistentDataPath + "/a.wav", ResourcePathHelper.GetPath("a").Path);
            Assert.Equal("b", ResourcePathHelper.GetPath("b").Path);
            Assert.Equal(ResourceType.Type_Download, ResourcePathHelper.GetPath("c").Type);
        }

        [Fact]
        public void MissingDownloadedPathListStillReportsTrue()
        {
            WritePathList(BuiltIn("ResourcePathList.xml"), "a|a|1");
            ResourceSystem.s_InitSteam = true;
            bool? reported = null;

            // No persistent list is written, yet the callback still reports true and the built-in
            // entry stays in place.
            ResourceSystem.Init(ok => reported = ok);
            Run(() => reported != null);

            Assert.True(reported);
            Assert.Equal("a", ResourcePathHelper.GetPath("a").Path);
        }

        [Fact]
        public void BuiltInResourceArrivesFramesLaterAndIsShared()
        {
            File.WriteAllText(BuiltIn("note.txt"), "hello");
            File.WriteAllText(BuiltIn("ship.prefab"), "");
            int calls = 0;

            // The callback does not run inside CreateResource; it arrives only after frames are
            // pumped.
            ResourceCreater note = ResourceSystem.CreateResource<ResourceCreater, ResourceLoader>("note", (c, o) => calls++, null, null);
            Assert.Equal(0, calls);
            Run(() => calls == 1);
            Assert.Equal("hello", note.GetObject<TextAsset>().text);

            // A second request for a loaded name returns the same creater and still calls its own
            // callback on a later frame, taking calls to 2.
            Assert.Same(note, ResourceSystem.CreateResource<ResourceCreater, ResourceLoader>("note", (c, o) => calls++, null, null));
            Run(() => calls == 2);
            Assert.Equal(2, calls);

            ResourceCreater ship = Load<ResourceCreater, ResourceLoader>("ship");
            // A prefab yields an instantiated GameObject, hence the (Clone) suffix on its name.
            Assert.Equal("ship(Clone)", ship.GetGameObject().name);
        }

        [Fact]
        public void AssetBundleGivesGameObjectByMainAssetByNameAndFromTheWholeBundle()
        {
            // Whatever name is asked for, a bundle holding ship.prefab yields its clone in each of
            // these entry orders. Only a bundle with no entries yields null.
            string byMain = Bundle("main.zip", "ship.prefab", "note.txt");
            string byName = Bundle("named.zip", "note.txt", "ship.prefab");
            string byWhole = Bundle("whole.zip", "note.txt", "other.txt", "ship.prefab");

            Assert.Equal("ship(Clone)", Load<WWWCreater, WWWLoader>(byMain).GetGameObject("any").name);
            Assert.Equal("ship(Clone)", Load<WWWCreater, WWWLoader>(byName).GetGameObject("ship").name);
            Assert.Equal("ship(Clone)", Load<WWWCreater, WWWLoader>(byWhole).GetGameObject("other").name);
            Assert.Equal("ship(Clone)", Load<WWWCreater, WWWLoader>(Bundle("unnamed.zip", "note.txt", "ship.prefab")).GetGameObject("none").name);
            Assert.Null(Load<WWWCreater, WWWLoader>(Bundle("empty.zip")).GetGameObject("ship"));
        }

        [Fact]
        public void DownloadWritesTheFileBeforeOk()
        {
            File.WriteAllBytes(Persistent("source.bin"), new byte[] { 1, 2, 3 });
            // copy.bin starts with ten bytes, so reading exactly three bytes in the callback shows
            // the old content was replaced.
            File.WriteAllBytes(Persistent("copy.bin"), new byte[10]);
            File.WriteAllBytes(Persistent("empty.bin"), new byte[0]);
            string url = "file://" + Persistent("source.bin");
            string reported = null;
            byte[] written = null;
            DownloadWork work = null;
            DownloadWork empty = null;
            float? emptyPer = null;
            // The lambda reads empty itself, which works because it runs only after the
            // assignment. A zero-byte source reports progress 0 rather than 1.
            empty = new DownloadWork("file://" + Persistent("empty.bin"), Persistent("empty.copy"), u => emptyPer = empty.GetLoader().GetDownloadPer());

            // Inside the ok callback the destination already holds all three bytes, and the loader
            // reports size 3 and progress 1, so the write precedes ok.
            work = new DownloadWork(url, Persistent("copy.bin"), u =>
            {
                reported = u;
                written = File.ReadAllBytes(Persistent("copy.bin"));
                Assert.Equal(3, work.GetLoader().GetSize());
                Assert.Equal(1f, work.GetLoader().GetDownloadPer());
            });
            // Both downloads are in flight together; frames are pumped until each has reported.
            Run(() => reported != null && emptyPer != null);

            Assert.Equal(url, reported);
            Assert.Equal(new byte[] { 1, 2, 3 }, written);
            Assert.Equal(0f, emptyPer);
        }

        [Fact]
        public void FailedLoadsRunTheErrorCallbacks()
        {
            bool resourceFailed = false;
            // A name with no built-in file triggers the second callback of CreateResource, the
            // error one.
            ResourceSystem.CreateResource<ResourceCreater, ResourceLoader>("none", null, (c, o) => resourceFailed = true, null);
            string failedUrl = null;
            string url = "file://" + Persistent("none.bin");
            // The fourth argument is the failure callback, and it receives the requested url.
            DownloadWork work = new DownloadWork(url, Persistent("copy.bin"), null, u => failedUrl = u);

            Run(() => resourceFailed && failedUrl != null);

            Assert.True(resourceFailed);
            Assert.Equal(url, failedUrl);
            Assert.Contains("none.bin", work.GetLoader().GetError());
            // A failed download leaves no destination file behind.
            Assert.False(File.Exists(Persistent("copy.bin")));
        }

        [Fact]
        public void ReleasedResourcesLoadAgain()
        {
            File.WriteAllText(BuiltIn("note.txt"), "hello");
            WritePathList(BuiltIn("ResourcePathList.xml"), "note|note|1");
            ResourceSystem.Init(null);
            ResourceCreater first = Load<ResourceCreater, ResourceLoader>("note");

            // Deleting one name makes the next request build a new creater instead of returning
            // the cached one.
            ResourceSystem.DelResource("note");
            ResourceCreater second = Load<ResourceCreater, ResourceLoader>("note");
            Assert.NotSame(first, second);

            // Deleting everything, removing unused loaders and stepping a frame also drops the
            // loader, so the third load gets a fresh loader that still reads the file.
            ResourceSystem.DelResource();
            LoaderManager.instance.RemoveNoUseLoader();
            EngineLoop.Step();
            ResourceCreater third = Load<ResourceCreater, ResourceLoader>("note");

            Assert.NotSame(second, third);
            Assert.NotSame(second.GetLoader(), third.GetLoader());
            Assert.Equal("hello", third.GetObject<TextAsset>().text);
        }

        /// <summary>
        /// Starts a load and pumps frames until the ok callback hands over the creater. The NotNull
        /// check fails the test if no creater arrived.
        /// </summary>
        private static T Load<T, U>(string path) where T : DataCreaterBase<U>, new() where U : LoaderBase, new()
        {
            T loaded = null;
            ResourceSystem.CreateResource<T, U>(path, (c, o) => loaded = c, null, null);
            Run(() => loaded != null);
            Assert.NotNull(loaded);
            return loaded;
        }

        /// <summary>
        /// A zip of empty entries with these names, as a file URL.
        /// </summary>
        private static string Bundle(string name, params string[] entries)
        {
            // Disposing the archive before returning writes the zip's central directory, so the
            // file is complete when the loader opens it.
            using (ZipArchive zip = ZipFile.Open(Persistent(name), ZipArchiveMode.Create))
            {
                foreach (string entry in entries)
                {
                    zip.CreateEntry(entry);
                }
            }
            return "file://" + Persistent(name);
        }
    }
}
