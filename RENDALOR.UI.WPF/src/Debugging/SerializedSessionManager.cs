/*
 * Tracks session files found under a set of directories and loads them on request. Adding a path
 * to Directories scans it for *.rendalor files and lists each one in Sessions with an empty cache
 * slot. Removing a path rescans it and drops the matching entries, disposing any session already
 * loaded from them. Load deserializes a file, stores the result in the cache, strips every graph
 * root except world references, and then puts the current session's controllers into its control
 * group. The constructor attaches the change handler before adding directories, or the first scan
 * would never run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using RENDALOR.Helpers;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.Serialization;

namespace RENDALOR.UI.WPF.Debugging
{
    public class SerializedSessionManager : IDisposable
    {
        public ObservableCollection<string> Directories { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Maps each discovered file path to its loaded Session; a null value means the file is
        /// listed but not yet loaded.
        /// </summary>
        private Dictionary<string, Session> SessionCache { get; } = new Dictionary<string, Session>();

        /// <summary>
        /// Exposed read-only but backed by a List, which AddSessionFile and RemoveSessionFile cast
        /// to IList in order to change it.
        /// </summary>
        public IReadOnlyList<string> Sessions { get; } = new List<string>();

        public SerializedSessionManager(bool discoverAndAddCoreTestSessions = true, params string[] directories)
        {
            // Detaching first keeps the handler from being attached twice.
            Directories.CollectionChanged -= OnDirectoriesChanged;
            Directories.CollectionChanged += OnDirectoriesChanged;
            if (directories != null && directories.Length > 0)
            {
                // Blank or nonexistent paths are skipped, and the rest are stored as full paths;
                // each Add raises CollectionChanged and so starts a scan.
                foreach (var directory in directories
                    .Where(d => !string.IsNullOrEmpty(d) && Directory.Exists(d)))
                {
                    Directories.Add(Path.GetFullPath(directory));
                }
            }

            // The test sessions folder is added after the given directories;
            // CoreTestSessionsDirectory stays null when discovery is off or nothing is found.
            if (discoverAndAddCoreTestSessions && TryGetCoreTestSessionsDirectory(out string testSessionDirectory))
            {
                CoreTestSessionsDirectory = Path.GetFullPath(testSessionDirectory);
                Directories.AddIfUnique(CoreTestSessionsDirectory);
            }
        }

        public string CoreTestSessionsDirectory { get; }

        /// <summary>
        /// Checks each directory from the current one upward for pathToSearch and stops at the
        /// first hit. The drive root itself is never checked: starting in C:\a\b it tries
        /// C:\a\b\RENDALOR\... and then C:\a\RENDALOR\..., and stops once the parent becomes C:\.
        /// </summary>
        private bool TryGetCoreTestSessionsDirectory(out string path, string pathToSearch = @"RENDALOR\RENDALOR.Tests\DataSets\Sessions")
        {
            var directory = Directory.GetCurrentDirectory();
            string root = Path.GetPathRoot(directory);
            path = null;
            bool retVal = false;
            while (!directory.Equals(root))
            {
                var searched = Path.Combine(directory, pathToSearch);
                if (Directory.Exists(searched))
                {
                    path = searched;
                    retVal = true;
                    break;
                }

                directory = Directory.GetParent(directory).FullName;
            }

            return retVal;
        }

        #region Directory Management
        private void OnDirectoriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If we have new directories, we need to enumerate all session files for files we haven't added yet.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems?.Count > 0)
                {
                    foreach (string directory in e.NewItems.Cast<string>())
                    {
                        if (Directory.Exists(directory))
                        {
                            // Only Add and Remove actions are acted on, and the scan is recursive,
                            // so sessions in subfolders are listed too.
                            var files = Directory.GetFiles(directory, "*.rendalor", SearchOption.AllDirectories);
                            for (int i = 0; i < files.Length; i++)
                            {
                                var file = files[i];
                                AddSessionFile(file);
                            }
                        }
                    }
                }
            }

            // If we lost directories, we need to unload all loaded sessions.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems?.Count > 0)
                {
                    foreach (string directory in e.OldItems.Cast<string>())
                    {
                        if (Directory.Exists(directory))
                        {
                            // The directory is read again from disk, so only files still present
                            // there are taken out of the cache and the list.
                            var files = Directory.GetFiles(directory, "*.rendalor", SearchOption.AllDirectories);
                            for (int i = 0; i < files.Length; i++)
                            {
                                var file = files[i];
                                RemoveSessionFile(file);
                            }
                        }
                    }
                }
            }
        }

        private void AddSessionFile(string path)
        {
            // A file found again keeps one cache entry but is appended to Sessions once more.
            SessionCache[path] = null;
            ((IList<string>)Sessions).Add(path);
        }

        private void RemoveSessionFile(string path)
        {
            // Paths that were never added return early and leave the cache and the list untouched.
            if (SessionCache.TryGetValue(path, out Session session))
            {
                session?.Dispose();
            }
            else
            {
                return;
            }

            SessionCache.Remove(path);
            ((IList<string>)Sessions).Remove(path);
        }
        #endregion

        /// <summary>
        /// Always reads the file again, even when a session for the path is cached, and overwrites
        /// the cache entry. Throws FileNotFoundException for a missing file and otherwise returns
        /// true.
        /// </summary>
        public bool Load(string path, out Session session, bool activate = true)
        {
            if (File.Exists(path))
            {
                session = RENDALOR.Serialization.Helpers.DeserializeSession(path, activate);
                SessionCache[path] = session;
                CleanSession(session);
            }
            else
            {
                throw new FileNotFoundException(path + " could not be found for deserialization.");
            }

            // The controller loop reads Session.Current, not the session just loaded, and ToList
            // snapshots the vertices before the control group is changed.
            if (SessionCache[path] != null)
            {
                // We deserialized the session into the client's session previously. Ensure it is in the control group.
                foreach (var controller in Session.Current.ObjectGraph.Vertices.OfType<RENDALOR.Control.Controller>().ToList())
                {
                    Session.Current.ControlGroup.Add(controller);
                }
            }

            return true;
        }

        /// <summary>
        /// Remove data from the deserialized session.
        /// </summary>
        private void CleanSession(Session session)
        {
            // ToList snapshots the roots because RemoveFrom changes the graph during the loop; a
            // root is kept only if it is a Reference whose IsWorld is true.
            foreach (var root in session.ObjectGraph.Roots.ToList().Where(v =>
            {
                var w = v as Reference;
                return w == null || !w.IsWorld;
            }))
            {
                session.ObjectGraph.RemoveFrom(root, true);
            }
        }

        #region IDisposable
        public void Dispose()
        {
            // Only the handler is detached, so later changes to Directories no longer scan or
            // touch the cache; cached sessions are left as they are.
            Directories.CollectionChanged -= OnDirectoriesChanged;
        }
        #endregion
    }
}
