/*
 * Creates, configures and displays WPF shell windows resolved from a Unity container, and keeps
 * track of which shells are linked to which. Each public Show overload resolves a shell and sends
 * it down one of two paths. OpenScopedShell configures and shows the shell through that shell's
 * own dispatcher. OpenShellOnNewUIThread builds the shell on a fresh STA thread that runs its own
 * dispatcher loop. Both paths navigate the shell's "Content" region to the uri, then copy the
 * title, the parent and the undo, redo, focus, keep-hidden and stays-open options onto an SM_Base
 * view model when one is present. LinkedShells maps a parent to its linked shells: Link and Unlink
 * maintain it, and CloseLinkedShells and RestoreLinkedShells act on each set.
 */
using RENDALOR.Helpers;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.WPF.Shells;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Unity;
using Shell = RENDALOR.UI.WPF.Shells.Shell;

namespace RENDALOR.UI.Shells
{
    public class ShellService : IShellService
    {
        private readonly IUnityContainer _container;
        private readonly RENDALOR.UI.Composition.IExtendedRegionManager _regionManager;

        /// <summary>
        /// Maps a parent shell to the shells linked to it. The HashSet makes linking the same pair
        /// twice a no-op.
        /// </summary>
        public Dictionary<IShell, HashSet<IShell>> LinkedShells { get; } = new Dictionary<IShell, HashSet<IShell>>();
        
        public Dictionary<Object, Object> ViewModelRegister { get; } = new Dictionary<Object, Object>();
        
        public ShellService(IUnityContainer container, RENDALOR.UI.Composition.IExtendedRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        public T Show<T>(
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
            where T : class, IShell
        {
            // When onMainUIThread is false, the container call is passed as a lambda rather than
            // made here, so the shell is constructed on the new thread that will own it. Otherwise
            // it is resolved on the calling thread and shown through its dispatcher.
            if (onMainUIThread == false)
                return OpenShellOnNewUIThread(() =>
                    _container.Resolve<T>(),
                    uri,
                    dialog,
                    open,
                    title,
                    undo,
                    redo,
                    focus,
                    keepHidden,
                    parent, staysOpen) as T;
            else
                return OpenScopedShell(
                    _container.Resolve<T>(),
                    uri,
                    dialog,
                    open,
                    title,
                    undo,
                    redo,
                    focus,
                    keepHidden,
                    parent, staysOpen) as T;

        }

        public IShell Show(
            Type shellType,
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
        {
            if (onMainUIThread == false)
            {
                // Resolution is by runtime type. The explicit cast to IShell throws
                // InvalidCastException if the resolved object does not implement it.
                return OpenShellOnNewUIThread(() => (IShell)_container.Resolve(shellType),
                    uri,
                    dialog,
                    open,
                    title,
                    undo,
                    redo,
                    focus,
                    keepHidden,
                    parent, staysOpen);
            }
            else
                return OpenScopedShell(
                    (IShell)_container.Resolve(shellType),
                    uri,
                    dialog,
                    open,
                    title,
                    undo,
                    redo,
                    focus,
                    keepHidden,
                    parent, staysOpen);

        }

        public IShell Show(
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
            bool staysOpen = false)
        {
            // Resolves the container's IShell registration itself, so the uri alone decides what
            // content the shell gets.
            if (onMainUIThread == false)
                return OpenShellOnNewUIThread(() =>
                    _container.Resolve<IShell>(),
                    uri,
                    dialog,
                    open,
                    title,
                    undo,
                    redo,
                    focus,
                    keepHidden,
                    parent, staysOpen);
            else
                return OpenScopedShell(
                    _container.Resolve<IShell>(),
                    uri,
                    dialog,
                    open,
                    title,
                    undo,
                    redo,
                    focus,
                    keepHidden,
                    parent, staysOpen);

        }
        private IShell OpenScopedShell(
            IShell shell,
            string uri = null, 
            bool dialog = true, 
            bool open = true,
            string title = null,
            Action undo = null,
            Action redo = null,
            Action focus = null,
            bool keepHidden = false,
            IShell parent = null,
            bool staysOpen = false)
        {
            // A null shell is returned as it is, and nothing is navigated or shown.
            if (shell!=null)
            {
                // All configuration is wrapped in this action so that it executes on the shell's
                // own dispatcher thread, the thread that owns the window.
                Action a = new Action(() => 
                {
                    // Navigation goes through the region manager returned for this shell rather
                    // than the shared _regionManager, so "Content" is resolved within this shell.
                    var regionManager = _regionManager.SetScopedRegionManager(shell);
                    if (!String.IsNullOrEmpty(uri)) 
                        regionManager.RequestNavigate("Content", uri);
                    if (!String.IsNullOrEmpty(title))
                        shell.Title = title;

                    // Assigned even when parent is null.
                    shell.ParentShell = parent;

                    var model = shell.DataContext as SM_Base;

                    if (model != null)
                    {
                        // These options only switch flags on or set actions; a false or null
                        // argument leaves whatever the model already holds.
                        if (keepHidden)
                            model.KeepHidden = true;

                        if (focus != null)
                            model.FocusAction = focus;

                        if (undo != null)
                            model.UndoAction = undo;

                        if (redo != null)
                            model.RedoAction = redo;

                        if (staysOpen)
                            model.StaysOpen = true;
                    }

                    // A dialog takes precedence, so open is ignored when dialog is true. With both
                    // false, the shell is configured but left unshown for the caller.
                    if (dialog)
                    {
                        shell.ShowDialog();
                        return;
                    }

                    if (open)
                        shell.Show();
                });

                ((Shell)shell).Dispatcher.Invoke(DispatcherPriority.Normal, a);
            }
            // Dispatcher.Invoke is synchronous, so by this point the action, including any
            // ShowDialog call, has returned.
            return shell;
        }


        /// <summary>
        /// Passes everything through to OpenShellOnNewUIThreadAsync via AsyncHelpers.RunSync, so
        /// the Show overloads can return the shell directly instead of a Task.
        /// </summary>
        private IShell OpenShellOnNewUIThread(
            Func<IShell> shellConstructor = null,
            string uri = null, 
            bool dialog = true,
            bool open = true,
            string title = null,
            Action undo = null,
            Action redo = null,
            Action focus = null,
            bool keepHidden = false,
            IShell parent = null,
            bool staysOpen = false)
        {
            return AsyncHelpers.RunSync(async () =>
                await OpenShellOnNewUIThreadAsync(shellConstructor,
                    uri,
                    dialog,
                    open,
                    title,
                    undo,
                    redo,
                    focus,
                    keepHidden,
                    parent, staysOpen));


        }

        /// <summary>
        /// Starts a dedicated STA thread that builds, configures and shows a shell inside its own
        /// dispatcher loop. The returned task completes once that thread has handed the shell back
        /// through the captured local variable.
        /// </summary>
        public async Task<IShell> OpenShellOnNewUIThreadAsync(
            Func<IShell> shellConstructor = null,
            string uri = null,
            bool dialog = true,
            bool open = true,
            string title = null,
            Action undo = null,
            Action redo = null,
            Action focus = null,
            bool keepHidden = false,
            IShell parent = null,
            bool staysOpen = false)
        {
            IShell shell = null;

            var thread = new Thread(() =>
            {
                // Binds this thread's synchronization context to its own dispatcher, so
                // continuations posted through the context from code on this thread run back on
                // this thread.
                SynchronizationContext.SetSynchronizationContext(
                    new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

                // A null constructor falls back to the container's IShell registration.
                if (shellConstructor == null)
                    shellConstructor = () => _container.Resolve<IShell>();

                // The concrete Shell type is needed for the Closed event; an IShell that is not a
                // Shell makes this cast throw.
                var newShell = (Shell)shellConstructor();

                // Closing the shell shuts down this thread's dispatcher. That makes Dispatcher.Run
                // below return and lets the thread end; without this handler the thread would keep
                // looping after the window is gone.
                newShell.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);

                var regionManager = _regionManager.SetScopedRegionManager(newShell);

                if (!String.IsNullOrEmpty(uri))
                    regionManager.RequestNavigate("Content", uri);
                if (!String.IsNullOrEmpty(title))
                    newShell.Title = title;

                newShell.ParentShell = parent;

                var model = newShell.DataContext as SM_Base;

                if (model != null)
                {
                    if (keepHidden)
                        model.KeepHidden = true;

                    if(focus!=null)
                        model.FocusAction = focus;

                    if (undo != null)
                        model.UndoAction = undo;

                    if (redo != null)
                        model.RedoAction = redo;

                    if (staysOpen)
                        model.StaysOpen = true;
                }

                // Publishing the shell here, before Dispatcher.Run blocks, releases the polling
                // loop on the calling side. At this point the window has not yet been shown.
                shell = newShell;

                // Showing is queued so it runs inside the dispatcher loop started below, through
                // IShell as on the main thread. A dialog takes precedence, and open is ignored once
                // dialog is true.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (dialog)
                        ((IShell)newShell).ShowDialog();
                    else if (open)
                        ((IShell)newShell).Show();
                }));

                // Processes messages on this thread, starting with the queued show, until the
                // Closed handler shuts the dispatcher down.
                Dispatcher.Run();
            });

            // WPF windows require a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, it does not keep the process alive at exit while a secondary
            // shell is still open.
            thread.IsBackground = true;
            thread.Start();


            // Polls every 10 ms until the new thread assigns the shell. ConfigureAwait(false) lets
            // each continuation run on a thread-pool thread instead of the caller's context.
            while (shell == null)
                await Task.Delay(10).ConfigureAwait(false);

            var result = shell;

            shell = null;
            
            return result;
        }

        /// <summary>
        /// Creates the set on the first link for a parent. Adding a shell that is already linked
        /// leaves the set unchanged.
        /// </summary>
        public void Link(IShell parentShell, IShell shell)
        {
            HashSet<IShell> shellList;
            if (LinkedShells.TryGetValue(parentShell, out shellList))
                shellList.Add(shell);
            else
                LinkedShells[parentShell] = new HashSet<IShell> { shell };
        }

        /// <summary>
        /// With strict, each linked shell is closed directly. Otherwise a shell whose view model is
        /// SM_Base is closed through its CloseCommand, and only shells without such a model fall
        /// back to Close. Links are not removed here.
        /// </summary>
        public void CloseLinkedShells(IShell shell, bool strict = false)
        {
            if (LinkedShells.TryGetValue(shell, out var shellList))
            {
                // Iterates over a copy, so the loop still completes if closing a shell adds to or
                // removes from this set.
                foreach (var item in shellList.ToList())
                {
                    // The pattern match skips null entries.
                    if (item is IShell s)
                    {
                        if (strict)
                            s.Close();
                        else if (item.DataContext is SM_Base model)
                        {
                            // MimicParentState is saved before CloseCommand runs and written back
                            // afterwards. The flag therefore reads as it did before the close, and
                            // RestoreLinkedShells later decides on that value.
                            var state = s.MimicParentState;
                            model.CloseCommand.Execute(s);
                            s.MimicParentState = state;
                        }
                        else
                            s.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Re-shows linked shells whose MimicParentState is true. For example, a minimized child
        /// with MimicParentState true is skipped by default and shown only when keepMinimization is
        /// false.
        /// </summary>
        public void RestoreLinkedShells(IShell shell, bool keepMinimization = true)
        {
            if (LinkedShells.TryGetValue(shell, out var shellList))
            {
                // Iterates the set directly rather than a copy, so nothing triggered by Show may
                // link or unlink this parent during the loop.
                foreach (var item in shellList)
                {
                    if (item is IShell s)
                    {
                        if (s.IsMinimized && keepMinimization)
                            continue;

                        if (s.MimicParentState)
                        {
                            s.Show();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A parent or shell that is not linked makes this a no-op. The parent keeps its set in
        /// LinkedShells even when it becomes empty, since no method removes keys.
        /// </summary>
        public void Unlink(IShell parentShell, IShell shell)
        {
            if(LinkedShells.TryGetValue(parentShell, out var shellList))
                shellList.Remove(shell);
        }

    }
}
