/*
 * Static helpers for building and editing lists of file system paths. GetDirs walks a directory
 * tree level by level, and GetFiles collects the files directly inside each directory it is given.
 * The suffix and replace helpers then filter or rewrite those path strings, and each returns a new
 * array without changing its input. CreatePathHaveFileName goes the other way and creates any
 * missing parent folders of a slash-separated file path.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityCommon
{
    public class PathCreater
    {
        public static string[] GetDirs(string rootPath)
        {
            // Breadth-first walk: the first level seeds both the result list and the frontier of
            // the walk.
            string[] dir = Directory.GetDirectories(rootPath);
            List<string> outPath = new List<string>(dir);

            List<string> LastPath = new List<string>(dir);
            // Each pass lists the children of the previous level, and the loop ends when a level
            // yields no directories, e.g. root/a/b gives a, then b, then stops.
            while (true)
            {
                var newPath = new List<string>();
                foreach (var path in LastPath)
                {
                    dir = Directory.GetDirectories(path);
                    for (int i = 0; i < dir.Length; i++)
                    {
                        newPath.Add(dir[i]);
                        outPath.Add(dir[i]);
                    }
                }
                if (newPath.Count == 0)
                {
                    break;
                }
                LastPath = new List<string>(newPath.ToArray());
            }

            // The root is appended after all its descendants, so passing this result to GetFiles
            // also picks up files lying directly under the root.
            outPath.Add (rootPath);
            return outPath.ToArray ();
        }

        public static string[] GetFiles(string[] dirs)
        {
            List<string> outPath = new List<string>();
            foreach (string path in dirs)
            {
                foreach (var file in Directory.GetFiles(path))
                {
                    outPath.Add(file);
                }
            }

            return outPath.ToArray();
        }

        public static string[] RemovePathBySuffix(string[] paths,string suffix)
        {
            List<string> outPath = new List<string>();

            foreach (var path in paths)
            {
                // Matching is case-sensitive; paths that end with the suffix are dropped and the
                // rest keep their order.
                if (!path.EndsWith(suffix))
                {
                    outPath.Add(path);
                }
            }

            return outPath.ToArray();
        }

        public static string[] ReplacePaths(string[] paths,string oldString,string newString)
        {
            List<string> outPath = new List<string>();

            foreach (var path in paths)
            {
                // Every occurrence is replaced, not just a leading prefix, so an oldString that
                // appears mid-path is rewritten too.
                outPath.Add(path.Replace(oldString, newString));
            }

            return outPath.ToArray();
        }

        public static void CreatePathHaveFileName(string path)
        {
            string[] paths = path.Split('/');

            string newPath = "";
            // The last segment is treated as the file name and skipped, e.g. "a/b/c.txt" creates
            // "a/" then "a/b/"; a path with no '/' creates nothing, and backslashes are not split.
            for (int i = 0; i < paths.Length - 1; i++)
            {
                // The prefix grows one segment at a time, so each parent exists before its child
                // is created.
                newPath = newPath + paths[i] + "/";
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
            }
        }
    }
}
