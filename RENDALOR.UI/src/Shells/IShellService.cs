/*
 * Declares a service that opens shells by generic type, by Type object or by URI alone, with the
 * same optional settings for each: dialog or not, open or not, title, undo, redo and focus
 * actions, hidden start, parent, UI thread and whether the shell stays open. It also keeps a
 * register of view models and a map from each shell to its linked shells, and uses that map to
 * link, unlink, restore and close groups of shells.
 */
using System;
using System.Collections.Generic;

namespace RENDALOR.UI.Shells
{
    public interface IShellService
    {
        /// <summary>
        /// Keys and values are untyped objects, so the register itself enforces no pairing of
        /// types.
        /// </summary>
        Dictionary<object, object> ViewModelRegister { get; }
        /// <summary>
        /// Each shell maps to a set of linked shells, so a shell can have many of them, and the
        /// HashSet drops any duplicate link.
        /// </summary>
        Dictionary<IShell, HashSet<IShell>> LinkedShells { get; }

        /// <summary>
        /// The generic constraint requires T to be a reference type that implements IShell, and the
        /// result comes back already typed as T.
        /// </summary>
        T Show<T>(
            string uri = null,
            bool dialog = true,
            bool open = true,
            string title = null,
            Action undo = null,
            Action redo = null,
            Action focus = null,
            bool keepHidden = false,
            IShell parent = null,
            bool onMainUIThread = true,
            bool staysOpen = false)
            where T : class, IShell;

        /// <summary>
        /// This overload returns IShell, so callers must cast the result to the concrete type they
        /// need.
        /// </summary>
        IShell Show(Type shellType,
            string uri = null,
            bool dialog = true,
            bool open = true,
            string title = null,
            Action undo = null,
            Action redo = null,
            Action focus = null,
            bool keepHidden = false,
            IShell parent = null,
            bool onMainUIThread = true,
            bool staysOpen = false);

        /// <summary>
        /// Only the URI is required here, and no shell type is passed.
        /// </summary>
        IShell Show(
            string uri,
            bool dialog = true,
            bool open = true,
            string title = null,
            Action undo = null,
            Action redo = null,
            Action focus = null,
            bool keepHidden = false,
            IShell parent = null,
            bool onMainUIThread = true,
            bool staysOpen = false);

        void Unlink(IShell parentShell, IShell shell);
        void Link(IShell parentShell, IShell shell);
        void RestoreLinkedShells(IShell shell, bool keepMinimization = true);
        /// <summary>
        /// The strict flag defaults to false.
        /// </summary>
        void CloseLinkedShells(IShell shell, bool strict = false);
    }
}
