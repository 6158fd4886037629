// Does the host's part that Unity does in a game: sets the folders, creates the objects through
// the library and runs the frames with the stand-in's EngineLoop.
using System;
using System.IO;
using System.Threading;
using UnityCommon;
using UnityCommon.AudioPlay;
using UnityCommon.ResLoader;
using UnityEngine;

// Resources.Load looks for built-in assets under dataPath + "/Resources", so they are read from
// beside the executable.
Application.dataPath = AppContext.BaseDirectory;
Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
Directory.CreateDirectory(Application.persistentDataPath);

ResourceSystem.Init(ok => Console.WriteLine("path list loaded: " + ok));

AudioManager.instance.PlayMusic("music");
AudioManager.instance.PlaySFX("click");

// result stays null while a download is pending; with no URL it is set at once, so the loop ends
// after frame 15.
string result = args.Length > 0 ? null : "no URL given";
if (args.Length > 0)
{
    // A URL whose path ends in /clips/a.wav gives "a.wav"; a path of "/" gives "", which falls
    // back to the name "download".
    string name = Path.GetFileName(new Uri(args[0]).AbsolutePath);
    string file = Path.Combine(Application.persistentDataPath, name == "" ? "download" : name);
    // Declared before the constructor call so the failure callback can name it; the callback reads
    // the variable when it runs.
    DownloadWork work = null;
    work = new DownloadWork(args[0], file,
        url => result = "downloaded " + url + " to " + file + " (" + new FileInfo(file).Length + " bytes)",
        url => result = "download of " + url + " failed: " + work.GetLoader().GetError());
}

// Runs at least 15 frames so the second audio report always happens, and at most 1000. If the
// download finishes at frame 40, the check before frame 41 ends the loop.
for (int frame = 1; frame <= 1000 && (result == null || frame <= 15); frame++)
{
    EngineLoop.Step();
    // Each Step adds 0.02 s to the loop clock, so these reports fall at 0.1 s and 0.3 s.
    if (frame == 5 || frame == 15)
    {
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            Console.WriteLine("frame " + frame + ": " + source.gameObject.name + " plays " + (source.clip == null ? "nothing yet" : source.clip.name)
                + (source.loop ? " looping" : " once") + ", playing " + source.isPlaying);
        }
    }
    // Gives a background web request wall time; the loop clock itself ignores real time.
    Thread.Sleep(5);
}
// Still null only when 1000 frames passed without either callback.
Console.WriteLine(result ?? "download did not finish");
