/*
 * Plays short image animations in the main window when D, F, G, H or J is pressed, by swapping the
 * ImageSource of imgBackground through numbered JPEG files and then back to background.jpg. The
 * constructor shows background.jpg at start-up if it exists, and the Loaded handler attaches
 * HandleKeyPress to the window's KeyDown. Each chain runs synchronously on the UI thread: a frame
 * is assigned, then a nested Dispatcher.Invoke at Background priority lets it render before its
 * callback sleeps, shows the next frame and nests again. The playing flag is the only state shared
 * between calls, and it spans the whole chain because no Invoke returns before everything nested
 * inside it has finished.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;

namespace visuano
{
    public partial class MainWindow : Window
    {
       

        object thisLock = new Object();

        /// <summary>
        /// True from the start of a HandleKeyPress call until that same call finishes. Each nested
        /// Invoke below returns only after its callback has finished, so the flag stays set for the
        /// whole chain. It is read and written only on the UI thread, which is also where the
        /// re-entrant handler calls run.
        /// </summary>
        bool playing;


        /// <summary>
        /// InitializeComponent must run first, because it creates the XAML-defined imgBackground
        /// that the next lines assign to. The optional start-up image is applied only afterwards.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // File.Exists resolves the bare name against the process's current directory, so the
            // image is found only when the app is started with the image folder as its working
            // directory. If the file is absent, this assignment is skipped and imgBackground keeps
            // whatever the markup gives it.
            if (System.IO.File.Exists("background.jpg"))
            {
                // UriKind.RelativeOrAbsolute lets a bare file name become a relative Uri. Every
                // frame in HandleKeyPress is loaded the same way, each time into a new
                // BitmapImage.
                imgBackground.ImageSource = new BitmapImage(new Uri("background.jpg", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Runs once the element has loaded, so a key pressed before loading starts no chain. The
        /// handler is attached at run time to the window that GetWindow returns, which for this
        /// class is the window itself.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            // KeyDown is a bubbling routed event, so a press on whichever element has focus
            // reaches this window-level handler, unless a control on the way marks the event
            // handled.
            window.KeyDown += HandleKeyPress;
        }

        /// <summary>
        /// Each key plays a fixed chain of frames. D, F, G and H have six frames each and J has
        /// eight, and every chain ends back on background.jpg. Every frame after the first is shown
        /// about 125 ms after the one before, so D ends on the background after 6 × 125 = 750 ms
        /// and J after 8 × 125 = 1000 ms. A missing file ends its chain at that point: the frame
        /// last shown stays on screen, and no later frame and no background follows. A key
        /// pressed while a chain plays is ignored.
        /// </summary>
        private void HandleKeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Keys pressed during a chain reach this handler inside its nested dispatcher frames;
            // they are dropped so that chains never interleave.
            if (playing)
            {
                // Returning without touching playing leaves the flag to the outer call, which
                // clears it only after its own chain has finished.
                return;
            }
            // The flag is set before any key is compared. A key that matches no branch, or whose
            // first frame file is missing, therefore still passes through the flag, which is
            // cleared again at the end with nothing shown.
            playing = true;
            // The sequence starts only if its first frame exists on disk.
            if (e.Key == Key.D && e.IsDown && System.IO.File.Exists("animation_d1.jpg"))
            {
                // No sleep comes before the first frame, so it appears on the first render after
                // the key is handled. The 125 ms waits fall only between later frames.
                imgBackground.ImageSource = new BitmapImage(new Uri("animation_d1.jpg", UriKind.RelativeOrAbsolute));
                // Called on the UI thread with a priority other than Send, Invoke queues this
                // callback and pumps a nested dispatcher frame until it has run. Render and Input
                // rank above Background, so d1 is drawn and any waiting key events are dispatched
                // before the callback begins. Invoke then returns only when the callback, and
                // everything nested inside it, has finished.
                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {

                    // If animation_d2.jpg is missing, the callback returns at once, Invoke returns
                    // and d1 stays on screen. Once the handler has cleared the flag, a later key
                    // can start any chain on top of it.
                    if (System.IO.File.Exists("animation_d2.jpg"))
                    {
                        {
                            {
                                // The sleep runs on the UI thread, so for these 125 ms the window
                                // handles no other input. Keys pressed meanwhile reach the handler
                                // in the next nested frame and are ignored.
                                Thread.Sleep(125);
                                // d2 replaces d1 about 125 ms after d1 was drawn. The sleep starts
                                // only when the callback runs, which is after rendering, so time
                                // spent drawing adds to each interval rather than being absorbed
                                // by it.
                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_d2.jpg", UriKind.RelativeOrAbsolute));
                                // Each frame opens one more nested Invoke and dispatcher frame. A
                                // complete D chain therefore reaches a depth of six before the
                                // background is set, and the stack unwinds only after that.
                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                {

                                    // A missing animation_d3.jpg stops the chain here, with d2
                                    // left showing about 125 ms after d1.
                                    if (System.IO.File.Exists("animation_d3.jpg"))
                                    {
                                        {
                                            {
                                                Thread.Sleep(125);
                                                // d3 appears roughly 2 × 125 = 250 ms after d1.
                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_d3.jpg", UriKind.RelativeOrAbsolute));
                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                {

                                                    if (System.IO.File.Exists("animation_d4.jpg"))
                                                    {
                                                        {
                                                            {
                                                                Thread.Sleep(125);
                                                                // d4 appears roughly 3 × 125 = 375 ms after d1.
                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_d4.jpg", UriKind.RelativeOrAbsolute));
                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                {

                                                                    if (System.IO.File.Exists("animation_d5.jpg"))
                                                                    {
                                                                        {
                                                                            {
                                                                                Thread.Sleep(125);
                                                                                // d5 appears roughly 4 × 125 = 500 ms after d1.
                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_d5.jpg", UriKind.RelativeOrAbsolute));
                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                {

                                                                                    if (System.IO.File.Exists("animation_d6.jpg"))
                                                                                    {
                                                                                        {
                                                                                            {
                                                                                                Thread.Sleep(125);
                                                                                                // d6 appears roughly 5 × 125 = 625 ms after d1 and
                                                                                                // is the last D frame. The level below returns to
                                                                                                // the background instead of to another d file.
                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_d6.jpg", UriKind.RelativeOrAbsolute));
                                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                                {

                                                                                                    // background.jpg is checked again here rather than
                                                                                                    // relying on the constructor's check, so if the file
                                                                                                    // has been removed since start-up, the D chain ends
                                                                                                    // on d6.
                                                                                                    if (System.IO.File.Exists("background.jpg"))
                                                                                                    {
                                                                                                        {
                                                                                                            {
                                                                                                                // No Invoke follows this sleep. After the next
                                                                                                                // assignment, the six nested calls unwind straight
                                                                                                                // back to the handler without pumping another frame,
                                                                                                                // so the background is drawn only after playing has
                                                                                                                // been cleared and the handler has returned.
                                                                                                                Thread.Sleep(125);
                                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("background.jpg", UriKind.RelativeOrAbsolute));
                                                                                                            }
                                                                                                        }
                                                                                                    }

                                                                                                }));
                                                                                            }
                                                                                        }
                                                                                    }

                                                                                }));
                                                                            }
                                                                        }
                                                                    }

                                                                }));
                                                            }
                                                        }
                                                    }

                                                }));
                                            }
                                        }
                                    }

                                }));
                            }
                        }
                    }

                }));
            }
            // The key tests are separate ifs, not else-ifs. Because e.Key holds a single key, at
            // most one branch can match, and the flag set above covers whichever one runs.
            if (e.Key == Key.F && e.IsDown && System.IO.File.Exists("animation_f1.jpg"))
            {
                imgBackground.ImageSource = new BitmapImage(new Uri("animation_f1.jpg", UriKind.RelativeOrAbsolute));
                // As with D, this Invoke does not return until the F chain has reached the
                // background or stopped at a missing frame, so the handler stays inside this
                // branch for up to about 750 ms.
                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {

                    if (System.IO.File.Exists("animation_f2.jpg"))
                    {
                        {
                            {
                                // No dispatcher work runs during this sleep, rendering included.
                                // The enclosing Background-priority Invoke is what ensures f1 was
                                // already drawn before the sleep starts, so the frame is not
                                // skipped.
                                Thread.Sleep(125);
                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_f2.jpg", UriKind.RelativeOrAbsolute));
                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                {

                                    if (System.IO.File.Exists("animation_f3.jpg"))
                                    {
                                        {
                                            {
                                                Thread.Sleep(125);
                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_f3.jpg", UriKind.RelativeOrAbsolute));
                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                {

                                                    if (System.IO.File.Exists("animation_f4.jpg"))
                                                    {
                                                        {
                                                            {
                                                                Thread.Sleep(125);
                                                                // f4 appears roughly 3 × 125 = 375 ms after f1.
                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_f4.jpg", UriKind.RelativeOrAbsolute));
                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                {

                                                                    if (System.IO.File.Exists("animation_f5.jpg"))
                                                                    {
                                                                        {
                                                                            {
                                                                                Thread.Sleep(125);
                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_f5.jpg", UriKind.RelativeOrAbsolute));
                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                {

                                                                                    // A missing animation_f6.jpg leaves f5 on screen
                                                                                    // about 500 ms in, and the background is skipped
                                                                                    // too, because its check sits inside this branch.
                                                                                    if (System.IO.File.Exists("animation_f6.jpg"))
                                                                                    {
                                                                                        {
                                                                                            {
                                                                                                Thread.Sleep(125);
                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_f6.jpg", UriKind.RelativeOrAbsolute));
                                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                                {

                                                                                                    if (System.IO.File.Exists("background.jpg"))
                                                                                                    {
                                                                                                        {
                                                                                                            {
                                                                                                                Thread.Sleep(125);
                                                                                                                // When all six F frames exist, this assignment
                                                                                                                // happens about 750 ms after f1.
                                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("background.jpg", UriKind.RelativeOrAbsolute));
                                                                                                            }
                                                                                                        }
                                                                                                    }

                                                                                                }));
                                                                                            }
                                                                                        }
                                                                                    }

                                                                                }));
                                                                            }
                                                                        }
                                                                    }

                                                                }));
                                                            }
                                                        }
                                                    }

                                                }));
                                            }
                                        }
                                    }

                                }));
                            }
                        }
                    }

                }));
            }
            // G uses the same six-frame layout as D and F, so the same timings apply: g2 near 125
            // ms, g6 near 625 ms and the background near 750 ms after g1.
            if (e.Key == Key.G && e.IsDown && System.IO.File.Exists("animation_g1.jpg"))
            {
                imgBackground.ImageSource = new BitmapImage(new Uri("animation_g1.jpg", UriKind.RelativeOrAbsolute));
                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {

                    if (System.IO.File.Exists("animation_g2.jpg"))
                    {
                        {
                            {
                                Thread.Sleep(125);
                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_g2.jpg", UriKind.RelativeOrAbsolute));
                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                {

                                    if (System.IO.File.Exists("animation_g3.jpg"))
                                    {
                                        {
                                            {
                                                Thread.Sleep(125);
                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_g3.jpg", UriKind.RelativeOrAbsolute));
                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                {

                                                    if (System.IO.File.Exists("animation_g4.jpg"))
                                                    {
                                                        {
                                                            {
                                                                Thread.Sleep(125);
                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_g4.jpg", UriKind.RelativeOrAbsolute));
                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                {

                                                                    if (System.IO.File.Exists("animation_g5.jpg"))
                                                                    {
                                                                        {
                                                                            {
                                                                                Thread.Sleep(125);
                                                                                // g5 appears roughly 4 × 125 = 500 ms after g1. If
                                                                                // animation_g6.jpg is missing, g5 is the image left
                                                                                // showing.
                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_g5.jpg", UriKind.RelativeOrAbsolute));
                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                {

                                                                                    if (System.IO.File.Exists("animation_g6.jpg"))
                                                                                    {
                                                                                        {
                                                                                            {
                                                                                                Thread.Sleep(125);
                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_g6.jpg", UriKind.RelativeOrAbsolute));
                                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                                {

                                                                                                    if (System.IO.File.Exists("background.jpg"))
                                                                                                    {
                                                                                                        {
                                                                                                            {
                                                                                                                Thread.Sleep(125);
                                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("background.jpg", UriKind.RelativeOrAbsolute));
                                                                                                            }
                                                                                                        }
                                                                                                    }

                                                                                                }));
                                                                                            }
                                                                                        }
                                                                                    }

                                                                                }));
                                                                            }
                                                                        }
                                                                    }

                                                                }));
                                                            }
                                                        }
                                                    }

                                                }));
                                            }
                                        }
                                    }

                                }));
                            }
                        }
                    }

                }));
            }
            // Holding H sends repeated KeyDown events. Those dispatched while the chain plays are
            // dropped, and the first one handled after the flag clears starts the chain again from
            // h1, so a held key replays the animation.
            if (e.Key == Key.H && e.IsDown && System.IO.File.Exists("animation_h1.jpg"))
            {
                imgBackground.ImageSource = new BitmapImage(new Uri("animation_h1.jpg", UriKind.RelativeOrAbsolute));
                // Like the others, the whole H chain runs inside this one call to HandleKeyPress.
                // Nothing is scheduled to run after the handler returns.
                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {

                    if (System.IO.File.Exists("animation_h2.jpg"))
                    {
                        {
                            {
                                Thread.Sleep(125);
                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_h2.jpg", UriKind.RelativeOrAbsolute));
                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                {

                                    if (System.IO.File.Exists("animation_h3.jpg"))
                                    {
                                        {
                                            {
                                                Thread.Sleep(125);
                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_h3.jpg", UriKind.RelativeOrAbsolute));
                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                {

                                                    if (System.IO.File.Exists("animation_h4.jpg"))
                                                    {
                                                        {
                                                            {
                                                                Thread.Sleep(125);
                                                                // h4 appears roughly 3 × 125 = 375 ms after h1, at a
                                                                // nesting depth of four Invokes including this one.
                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_h4.jpg", UriKind.RelativeOrAbsolute));
                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                {

                                                                    if (System.IO.File.Exists("animation_h5.jpg"))
                                                                    {
                                                                        {
                                                                            {
                                                                                Thread.Sleep(125);
                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_h5.jpg", UriKind.RelativeOrAbsolute));
                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                {

                                                                                    if (System.IO.File.Exists("animation_h6.jpg"))
                                                                                    {
                                                                                        {
                                                                                            {
                                                                                                Thread.Sleep(125);
                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_h6.jpg", UriKind.RelativeOrAbsolute));
                                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                                {

                                                                                                    if (System.IO.File.Exists("background.jpg"))
                                                                                                    {
                                                                                                        {
                                                                                                            {
                                                                                                                Thread.Sleep(125);
                                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("background.jpg", UriKind.RelativeOrAbsolute));
                                                                                                            }
                                                                                                        }
                                                                                                    }

                                                                                                }));
                                                                                            }
                                                                                        }
                                                                                    }

                                                                                }));
                                                                            }
                                                                        }
                                                                    }

                                                                }));
                                                            }
                                                        }
                                                    }

                                                }));
                                            }
                                        }
                                    }

                                }));
                            }
                        }
                    }

                }));
            }
            // J has eight frames instead of six, so its chain nests two levels deeper, with eight
            // Invokes. With every file present, it returns to the background about 1000 ms after
            // j1.
            if (e.Key == Key.J && e.IsDown && System.IO.File.Exists("animation_j1.jpg"))
            {
                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j1.jpg", UriKind.RelativeOrAbsolute));
                // The handler stays inside this call for about a second during a full J chain. For
                // that whole time the flag is set, and every key, J included, is dropped.
                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {

                    if (System.IO.File.Exists("animation_j2.jpg"))
                    {
                        {
                            {
                                Thread.Sleep(125);
                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j2.jpg", UriKind.RelativeOrAbsolute));
                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                {

                                    if (System.IO.File.Exists("animation_j3.jpg"))
                                    {
                                        {
                                            {
                                                Thread.Sleep(125);
                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j3.jpg", UriKind.RelativeOrAbsolute));
                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                {

                                                    if (System.IO.File.Exists("animation_j4.jpg"))
                                                    {
                                                        {
                                                            {
                                                                Thread.Sleep(125);
                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j4.jpg", UriKind.RelativeOrAbsolute));
                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                {

                                                                    if (System.IO.File.Exists("animation_j5.jpg"))
                                                                    {
                                                                        {
                                                                            {
                                                                                Thread.Sleep(125);
                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j5.jpg", UriKind.RelativeOrAbsolute));
                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                {

                                                                                    if (System.IO.File.Exists("animation_j6.jpg"))
                                                                                    {
                                                                                        {
                                                                                            {
                                                                                                Thread.Sleep(125);
                                                                                                // j6 appears about 625 ms after j1, the point where
                                                                                                // the six-frame chains show their last frame. J
                                                                                                // continues with two more frames.
                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j6.jpg", UriKind.RelativeOrAbsolute));
                                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                                {

                                                                                                    if (System.IO.File.Exists("animation_j7.jpg"))
                                                                                                    {
                                                                                                        {
                                                                                                            {
                                                                                                                Thread.Sleep(125);
                                                                                                                // j7 appears about 750 ms after j1, when the other
                                                                                                                // chains would already be back on the background.
                                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j7.jpg", UriKind.RelativeOrAbsolute));
                                                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                                                {

                                                                                                                    if (System.IO.File.Exists("animation_j8.jpg"))
                                                                                                                    {
                                                                                                                        {
                                                                                                                            {
                                                                                                                                Thread.Sleep(125);
                                                                                                                                // j8 appears about 875 ms after j1 and is the last J
                                                                                                                                // frame before the background.
                                                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("animation_j8.jpg", UriKind.RelativeOrAbsolute));
                                                                                                                                imgBackground.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                                                                                                                                {

                                                                                                                                    // As in the other chains, the background is shown
                                                                                                                                    // only if this check passes here at the end. Without
                                                                                                                                    // background.jpg, the J chain stops on j8.
                                                                                                                                    if (System.IO.File.Exists("background.jpg"))
                                                                                                                                    {
                                                                                                                                        {
                                                                                                                                            {
                                                                                                                                                Thread.Sleep(125);
                                                                                                                                                imgBackground.ImageSource = new BitmapImage(new Uri("background.jpg", UriKind.RelativeOrAbsolute));
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }

                                                                                                                                }));
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }

                                                                                                                }));
                                                                                                            }
                                                                                                        }
                                                                                                    }

                                                                                                }));
                                                                                            }
                                                                                        }
                                                                                    }

                                                                                }));
                                                                            }
                                                                        }
                                                                    }

                                                                }));
                                                            }
                                                        }
                                                    }

                                                }));
                                            }
                                        }
                                    }

                                }));
                            }
                        }
                    }

                }));
            }
            // This line is reached only after the matching branch, if any, has fully returned. Its
            // nested Invokes are synchronous, so by now the chain has ended or stopped at a
            // missing frame. Clearing the flag any earlier would let keys dispatched in the nested
            // frames start a second chain inside the first.
            playing = false;
        }
    }
}
