/*
 * Draws a Grasshopper canvas attribute: a capsule holding the owner's nickname and a horizontal
 * strip of five buttons (reset, start/pause, previous, next, loop) that drive the owner's
 * execution control. A left mouse-down finds the button under the cursor, updates its pressed
 * state, records an undo event and posts the matching Control call to the main thread. The
 * matching mouse-up releases press-mode buttons and expires the solution. Executor events come
 * back through handlers that UpdateSubscriptions attaches and Dispose detaches. Render re-reads
 * the loop and execute states from the control on every draw, so the buttons follow changes made
 * elsewhere.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Grasshopper;
    using Grasshopper.GUI;
    using Grasshopper.GUI.Canvas;
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Undo;
    using RENDALOR.UI.WPF.Interactivity.Notifications;
    using RENDALOR.UI.Interactivity;
    using RENDALOR.Alerts;
    using RENDALOR.Resources;
    using RENDALOR.TelteRa.Grasshopper1.UI;
    using RENDALOR.UI.WPF.Runtime;
    using RENDALOR.TelteRa.Grasshopper1.Resources;
    using RENDALOR.UI.Display;
    using RENDALOR.UI.WPF.ViewModels.Simulation;
    using static System.String;

    // ReSharper disable once InconsistentNaming
    public class GHPA_ExecutionControl
        : GHPA_ChildWindow<GHP_ExecutionControl>
    {
        /// <summary>
        /// Falls back to an empty string so Layout and Render always measure and draw a non-null
        /// symbol.
        /// </summary>
        internal static readonly String ExpandSymbol = ParameterFormatting.ExpandSymbol ?? "";

        internal static readonly String LoopSymbol = "↻";

        /// <summary>
        /// Here and for ExecuteSymbol and PreviousSymbol, an alternative glyph is chosen when the
        /// helper reports the operating system as obsolete.
        /// </summary>
        internal static readonly String NextSymbol
            = GrasshopperDisplayHelpers.IsOperatingSystemObsolete ? "⏩" : "⏭";

        internal static readonly String ExecuteSymbol
            = GrasshopperDisplayHelpers.IsOperatingSystemObsolete ? "▶" : "⏯";

        internal static readonly String PreviousSymbol
            = GrasshopperDisplayHelpers.IsOperatingSystemObsolete ? "⏪" : "⏮";

        internal static readonly String ResetSymbol = "⌫";

        /// <summary>
        /// Buttons are created at the origin and only get their real positions when Layout
        /// relocates the stack. The property and field initializers for ButtonWidth and the colours
        /// have already run, so every button is 22 by 22.
        /// </summary>
        public GHPA_ExecutionControl(GHP_ExecutionControl owner)
            : base(owner, "SimulationDashboard", true, true, false)
        {
            // Toggle mode means each click flips IsPressed. Press-mode buttons are set on
            // mouse-down and cleared again on mouse-up.
            LoopToggle = new GHUI_Button
                         (GHUI_ButtonMode.Toggle,
                          "Loop Execution: loops the execution.",
                          "Loops the execution.", 0, 0, ButtonWidth, Height,
                          LoopSymbol, null, 8,
                          _idleButtonColor, _pressedButtonColor, _idleButtonTextColor
                        );

            NextButton = new GHUI_Button
                         (GHUI_ButtonMode.Press,
                          "Next Action: jumps to the next action then pauses the execution.",
                          "Jumps to the next action then pauses the execution.",
                          0, 0, ButtonWidth, Height, NextSymbol, null, 8,
                          _idleButtonColor, _pressedButtonColor, _idleButtonTextColor
                        );

            // Unlike the other buttons, the pressed colour is the display accent colour, so a
            // running execution stands out.
            ExecuteToggle = new GHUI_Button
                            (GHUI_ButtonMode.Toggle,
                             "Start/Pause Execution: starts or pauses the execution.",
                             "Starts or pauses the execution.", 0, 0, ButtonWidth, Height,
                             ExecuteSymbol, null, 8,
                             _idleButtonColor, RENDALOR.UI.Display.DisplaySettings.Current.AccentColor,
                             _idleButtonTextColor
                           );

            PreviousButton = new GHUI_Button
                             (GHUI_ButtonMode.Press,
                              "Previous Action: jumps back to the last action then pauses the execution.",
                              "Jumps back to the last action then pauses the execution.",
                              0, 0, ButtonWidth, Height, PreviousSymbol,
                              null, 8,
                              _idleButtonColor, _pressedButtonColor, _idleButtonTextColor
                             );

            ResetButton = new GHUI_Button
                          (GHUI_ButtonMode.Press,
                           "Reset Execution: resets the execution to the first action.",
                           "Resets the execution to the first action.", 0, 0, ButtonWidth,
                           Height, ResetSymbol, null, 8,
                           _idleButtonColor, _pressedButtonColor, _idleButtonTextColor
                         );

            // The list order sets the left-to-right order of the strip. It is also the order in
            // which hit tests check the buttons.
            Buttons = new List<GHUI_Button>
                      {
                          ResetButton,
                          ExecuteToggle,
                          PreviousButton,
                          NextButton,
                          LoopToggle
                      };

            // This first stack is provisional. Layout moves it to the right edge of the name zone.
            _buttonsZone = GrasshopperDisplayHelpers.HorizontalStack(Buttons, 1);

            PerformLayout();
        }

        /// <summary>
        /// Copies the executor's Loop flag into the toggle, then asks for a canvas regeneration so
        /// the change shows.
        /// </summary>
        private void OnLoopModeChanged
            (Object sender,
             EventArgs e)
        {
            LoopToggle.IsPressed = Owner.Control.Executor.Loop;
            Redraw();
        }

        private void OnStarted
            (Object sender,
             EventArgs e)
        {
            // The toggle update and the solution expiry are posted through RunOnMainThread, so
            // they run on the UI thread whatever thread raises the event.
            UIClient.RunOnMainThread
                (() =>
                 {
                     ExecuteToggle.IsPressed = true;
                     Owner.ExpireSolution(true);
                 });
        }

        private void OnStopped
            (Object sender,
             EventArgs e)
        {
            // While _justCompleted is true, Render leaves ExecuteToggle alone instead of copying
            // IsExecuting into it. The flag is cleared again at the end of this handler.
            if (Owner.Control.Executor.IsExecutionComplete)
            {
                _justCompleted = true;
            }

            UIClient.RunOnMainThread
                (() =>
                 {
                     ExecuteToggle.IsPressed = false;
                     Owner.ExpireSolution(true);
                 });

            _justCompleted = false;
        }

        /// <summary>
        /// Removes each handler before adding it, so repeated calls against the same executor leave
        /// one subscription per event rather than stacking duplicates.
        /// </summary>
        internal
        void UpdateSubscriptions()
        {
            Owner.Control.Executor
                 .ExecutionStarted -= OnStarted;

            Owner.Control.Executor
                 .LoopModeChanged -= OnLoopModeChanged;

            Owner.Control.Executor
                 .ExecutionStopped -= OnStopped;

            Owner.Control.Executor
                 .ExecutionStarted += OnStarted;

            Owner.Control.Executor
                 .LoopModeChanged += OnLoopModeChanged;

            Owner.Control.Executor
                 .ExecutionStopped += OnStopped;

            // The dashboard view model refreshes its own subscriptions; null is passed as its
            // argument.
            Dashboard.UpdateSubscriptions(null);
        }

        public override
        Boolean HasInputGrip => false;

        public override
        Boolean TooltipEnabled => true;

        private
        List<GHUI_Button> Buttons { get; }

        private
        GHUI_Button ResetButton { get; }

        private
        GHUI_Button PreviousButton { get; }

        private
        GHUI_Button ExecuteToggle { get; }

        private
        GHUI_Button NextButton { get; }

        private
        GHUI_Button LoopToggle { get; }

        /// <summary>
        /// Height is tied to this value, so the buttons are square and the name zone has the same
        /// height as the buttons.
        /// </summary>
        private
        Int32 ButtonWidth { get; }
            = 22;

        private
        Int32 Height => ButtonWidth;

        /// <summary>
        /// Set by OnStopped when the executor reports completion and read by Render and
        /// RespondToMouseDown.
        /// </summary>
        private bool _justCompleted;

        private readonly Color _idleButtonColor = Color.Black;

        private readonly Color _idleButtonTextColor = Color.White;

        private readonly Color _pressedButtonColor = Color.FromArgb(120, 120, 120);

        private VM_SimulationDashboard _dashboard;

        /// <summary>
        /// The view model is cast on first access and then cached. A ViewModel of another type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public
        VM_SimulationDashboard Dashboard =>
            _dashboard ?? (_dashboard = (VM_SimulationDashboard) ViewModel);

        /// <summary>
        /// Holds the expand symbol and nickname. Layout sets it, and Render uses it after it has
        /// been shrunk by 2 on each side.
        /// </summary>
        private RectangleF _nameZone;

        private RectangleF _buttonsZone;

        /// <summary>
        /// Tell Grasshopper to refresh the ActiveCanvas
        /// </summary>
        public
        void Redraw()
        {
            Action refresh = () => { Instances.ActiveCanvas.ScheduleRegen(1); };
            UIClient.RunOnMainThread(refresh);
        }

        public override
        void InitializeWindow()
        {
            base.InitializeWindow();
            // AutoSize is turned off so the window keeps a size it is given instead of fitting its
            // content.
            Shell.Title = "Simulation Dashboard";
            Shell.AutoSize = false;
        }

        public override
        void OnValueChanged
            (Object sender,
             System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only time-ratio changes are handled. The dashboard's value is pushed into the
            // control, and only when Time.Equal says the two differ, so equal values add no undo
            // record.
            if (e.PropertyName == nameof(Owner.Control.TimeRatio))
            {
                if (!RENDALOR.Units.Time.Time.Equal(Owner.Control.TimeRatio, Dashboard.TimeRatio))
                {
                    // No record is made while the owner is being undone, so an undo cannot itself
                    // create a new undo entry.
                    if (!Owner.IsBeingUndone)
                    {
                        GH_UndoRecord record = null;
                        record = new GH_UndoRecord("Simulation Speed Change");
                        // The undo action is created before the new ratio is assigned, while the
                        // control still holds the old value.
                        record.Actions.Add(new GHU_ExecutionControlChange(Owner));
                        Owner.RecordUndoEvent(record);
                    }

                    Owner.Control.TimeRatio = Dashboard.TimeRatio;
                }
            }
        }

        public override
        GH_ObjectResponse RespondToMouseDoubleClick
            (GH_Canvas sender,
             GH_CanvasMouseEvent e)
        {
            // The window opens only when the double-click misses every button. Handled is returned
            // either way, so double-clicks on buttons are consumed too.
            if (Buttons.FirstOrDefault
                    (button => GrasshopperDisplayHelpers
                                  .IsOn(e.CanvasLocation, button)
                    ) is null
               )
            {
                ShowWindow();
            }

            return GH_ObjectResponse.Handled;
        }

        public override
        GH_ObjectResponse RespondToMouseDown
            (GH_Canvas sender,
             GH_CanvasMouseEvent e)
        {
            GHUI_Button button = default;
            Action executionChange = null;

            try
            {
                // Hit testing runs only when the owner can execute, the left button is used and
                // the zoom is at least 0.5. Otherwise button stays null and the event goes to the
                // base class.
                if (Owner.CanExecute
                    && e.Button == MouseButtons.Left
                    && sender.Viewport.Zoom >= 0.5)
                {
                    button = Buttons.FirstOrDefault
                        (o => GrasshopperDisplayHelpers
                             .IsOn(e.CanvasLocation, o)
                        );
                }

                if (button is null)
                {
                    return base.RespondToMouseDown(sender, e);
                }

                // Press buttons are always set to pressed here. Toggles flip, so the new IsPressed
                // is the state the user asked for.
                if (button.Mode != GHUI_ButtonMode.Toggle)
                {
                    button.IsPressed = true;
                }
                else
                {
                    button.IsPressed = !button.IsPressed;
                }

                // The undo record is built from the new toggle state. For example, clicking an
                // idle toggle makes it pressed, so the record reads "Execution Started".
                if (ReferenceEquals(button, ExecuteToggle))
                {
                    if (_justCompleted)
                    {
                        _justCompleted = false;
                    }

                    GH_UndoRecord undoRecord
                        = new GH_UndoRecord("Execution " + (button.IsPressed
                                                               ? "Started"
                                                               : "Stopped")
                                           );

                    undoRecord.Actions.Add(new GHU_ExecutionControlChange(Owner));
                    Owner.RecordUndoEvent(undoRecord);

                    // Starting a run that has already completed calls Reset instead of Start.
                    // Unpressing the toggle always calls Stop.
                    if (button.IsPressed)
                    {
                        executionChange = () =>
                                          {
                                              if (Owner.Control.Executor.IsExecutionComplete)
                                              {
                                                  Owner.Control.Reset();
                                              }
                                              else
                                              {
                                                  Owner.Control.Start();
                                              }
                                          };
                    }
                    else
                    {
                        executionChange = () => { Owner.Control.Stop(); };
                    }
                }

                if (ReferenceEquals(button, LoopToggle))
                {
                    // An undo record is made and Loop assigned only when the toggle now differs
                    // from the control, so a click that matches the current state records nothing.
                    if (Owner.Control.Loop != button.IsPressed)
                    {
                        var undoRecord = new GH_UndoRecord
                            ("Looping " + (button.IsPressed ? "Enabled" : "Disabled"));

                        undoRecord.Actions.Add(new GHU_ExecutionControlChange(Owner));
                        Owner.RecordUndoEvent(undoRecord);
                        Owner.Control.Loop = button.IsPressed;
                    }
                }

                if (ReferenceEquals(button, NextButton))
                {
                    GH_UndoRecord undoRecord = new GH_UndoRecord("Next Action");
                    // Next and Previous pass 1 and -1 with the owner to the undo action. The step
                    // itself is deferred through executionChange.
                    undoRecord.Actions.Add(new GHU_ExecutionControlChange(Owner, 1));
                    Owner.RecordUndoEvent(undoRecord);
                    executionChange = () => { Owner.Control.StepNext(); };
                }

                if (ReferenceEquals(button, PreviousButton))
                {
                    GH_UndoRecord undoRecord = new GH_UndoRecord("Previous Action");
                    undoRecord.Actions.Add(new GHU_ExecutionControlChange(Owner, -1));
                    Owner.RecordUndoEvent(undoRecord);
                    executionChange = () => { Owner.Control.StepPrevious(); };
                }

                // Reset records no undo event. It only queues Control.Reset.
                if (ReferenceEquals(button, ResetButton))
                {
                    executionChange = () => { Owner.Control.Reset(); };
                }
            }
            catch (Exception ex)
            {
                // A failure while the button is being handled un-presses it, so the strip does not
                // show a state that was never applied.
                if (button != null)
                {
                    button.IsPressed = false;
                }

                // ReSharper disable once SuspiciousTypeConversion.Global
                var alert = ex as Alert ??
                            new Alert(AlertTopics.Simulation,
                                      AlertLevel.Error,
                                      "Execution operation failed.",
                                      ex.Message,
                                      ex.InnerException);

                UIClient.Notify(new AlertNotification(alert));
            }

            // Remembered for RespondToMouseUp. It is null when the click missed every button but
            // an exception prevented the early return to the base class.
            _lastPressed = button;

            if (executionChange != null)
            {
                // The control call runs later on the main thread, outside the outer try block, so
                // it has its own catch that reports failures as alerts.
                UIClient.RunOnMainThread(() =>
                                         {
                                             
                                             try
                                             {
                                                 executionChange();
                                             }
                                             catch (Exception ex)
                                             {
                                                 // ReSharper disable once SuspiciousTypeConversion.Global
                                                 var alert = ex as Alert ??
                                                           new Alert(AlertTopics.Simulation,
                                                                     AlertLevel.Error,
                                                                     "Execution operation failed.",
                                                                     ex.Message,
                                                                     ex.InnerException);

                                                 UIClient.Notify(new AlertNotification(alert));
                                             }

                                         }
                                        );
            }

            // Capture keeps the mouse with this attribute so the matching mouse-up arrives at
            // RespondToMouseUp.
            sender.Refresh();
            return GH_ObjectResponse.Capture;
        }

        private GHUI_Button _lastPressed;

        public override
        GH_ObjectResponse RespondToMouseUp
            (GH_Canvas sender,
             GH_CanvasMouseEvent e)
        {
            // Uses the same gating as mouse-down. If these conditions change between down and up,
            // the mouse-up goes to the base class instead.
            if (Owner.CanExecute
                && e.Button == MouseButtons.Left
                && sender.Viewport.Zoom >= 0.5)
            {

                if (_lastPressed != null)
                {
                    // Only press-mode buttons are released. Toggles keep the state set on
                    // mouse-down.
                    if (_lastPressed.Mode == GHUI_ButtonMode.Press)
                    {
                        _lastPressed.IsPressed = false;
                    }
                }

                UIClient.RunOnMainThread(() =>
                                         {
                                             Owner.ExpireSolution(true);
                                         }
                                        );

                // Release ends the capture started by RespondToMouseDown.
                return GH_ObjectResponse.Release;
            }
            return base.RespondToMouseUp(sender, e);
        }

        protected override
        void Layout()
        {
            // Rounds the pivot to a whole-pixel point, so every derived rectangle starts on
            // integer coordinates.
            Pivot = GH_Convert.ToPoint(Pivot);

            Int32 symbolWidth
                = GH_FontServer.StringWidth
                    (ExpandSymbol + Owner.NickName, GrasshopperDisplayHelpers.StandardAdjusted);

            // The width is the measured width of the symbol plus nickname, plus 9. For example,
            // text measuring 60 gives a name zone 69 wide and 22 high.
            _nameZone = new RectangleF(Pivot, new Size(symbolWidth + 9, Height));

            // The button stack starts at the name zone's top-right corner, so the buttons sit in
            // one row right after the name.
            _buttonsZone = GrasshopperDisplayHelpers.RelocateStack(Buttons, new PointF(_nameZone.Right, _nameZone.Top));

            // Bounds is taken before the name zone is shrunk, so it covers the full 69 by 22 zone.
            // Drawing then uses the inner 65 by 18 rectangle.
            Bounds = RectangleF.Union(_nameZone, _buttonsZone);
            _nameZone.Inflate(-2, -2);
        }

        protected override
        void Render
            (GH_Canvas canvas,
             Graphics graphics,
             GH_CanvasChannel channel)
        {
            // Everything is drawn in the Objects channel only. Attributes outside the viewport,
            // with a 10-unit margin, are skipped entirely.
            if (channel != GH_CanvasChannel.Objects)
            {
                return;
            }

            RectangleF visibleBounds = Bounds;

            if (!canvas.Viewport.IsVisible(ref visibleBounds, 10))
            {
                return;
            }

            // The zoom fade value is used as the alpha of the symbol and text brushes. The implied
            // style supplies only the text colour.
            Int32 fade = GH_Canvas.ZoomFadeLow;
            var style = GH_CapsuleRenderEngine.GetImpliedStyle(GH_Palette.Normal, Selected, Owner.Locked, true);

            using (GH_Capsule capsule = GH_Capsule.CreateCapsule(Bounds, GH_Palette.White))
            {
                capsule.Font = GrasshopperDisplayHelpers.StandardAdjusted;
                capsule.AddOutputGrip(OutputGrip.Y);
                capsule.Render(graphics, Selected, Owner.Locked, true);
                // Bounds is replaced by the capsule's own box, so later hit tests and culling use
                // the rendered shape.
                Bounds = capsule.Box;
            }

            canvas.SetSmartTextRenderingHint();

            SolidBrush colorBrush = new SolidBrush(Color.FromArgb(fade, DisplaySettings.Current.AccentColor));
            SolidBrush shadedTextBrush = new SolidBrush(Color.FromArgb(fade, style.Text));

            // The expand symbol gets a rectangle exactly its measured width, starting 3 inside the
            // name zone.
            RectangleF rectangleF
                = new RectangleF
                        (_nameZone.Location.X + 3, _nameZone.Location.Y,
                         GH_FontServer.StringWidth(ExpandSymbol, GrasshopperDisplayHelpers.StandardAdjusted),
                         _nameZone.Height);

            graphics.DrawString(ExpandSymbol, GrasshopperDisplayHelpers.StandardAdjusted, colorBrush, rectangleF,
                                GH_TextRenderingConstants.CenterCenter);

            if (!IsNullOrEmpty(Owner.NickName))
            {
                // The nickname rectangle starts 8 left of the symbol's right edge and spans the
                // rest of the name zone. The text is centred in it.
                RectangleF nicknameLayout = new RectangleF(rectangleF.Right - 8, rectangleF.Y, _nameZone.Width - rectangleF.Width, _nameZone.Height);

                graphics.DrawString(Owner.NickName, GrasshopperDisplayHelpers.StandardAdjusted,
                                    shadedTextBrush, nicknameLayout,
                                    GH_TextRenderingConstants.CenterCenter);
            }

            colorBrush.Dispose();
            shadedTextBrush.Dispose();

            // Toggle states are re-read from the control on every draw, so a click that the
            // control did not apply is reverted at the next redraw.
            LoopToggle.IsPressed = Owner.Control.Loop;

            // Right after a completed run this step is skipped, so the execute toggle keeps
            // whatever state the stop handler gave it.
            if (!_justCompleted)
            {
                ExecuteToggle.IsPressed = Owner.Control.Executor.IsExecuting;
            }

            foreach (var button in Buttons)
            {
                // Buttons are greyed out whenever the owner cannot execute. This matches the
                // CanExecute gate in the mouse handlers.
                button.Enabled = Owner.CanExecute;
                button.Render(graphics, canvas);
            }
        }

        public override
        void SetupTooltip
            (PointF point,
             GH_TooltipDisplayEventArgs e)
        {
            // A button under the point gets its own alias and tooltip, under the owner's name and
            // icon. Anywhere else the base tooltip is used.
            GHUI_Button button = Buttons.FirstOrDefault
                (buttonz => GrasshopperDisplayHelpers
                               .IsOn(point, buttonz)
                );

            if (button is null)
            {
                base.SetupTooltip(point, e);
            }
            else
            {
                e.Title = Owner.Name;
                e.Icon = Owner.Icon_24x24;
                e.Text = button.Alias;
                e.Description = button.Tooltip;
            }
        }

        public override
        void Dispose()
        {
            // The null-conditional check covers a missing Control as well as a missing Executor,
            // so disposal can run before a control is attached.
            if (!(Owner.Control?.Executor is null))
            {
                Owner.Control.Executor
                     .ExecutionStarted -= OnStarted;

                Owner.Control.Executor
                     .LoopModeChanged -= OnLoopModeChanged;

                Owner.Control.Executor
                     .ExecutionStopped -= OnStopped;
            }

            base.Dispose();
        }
    }
}
