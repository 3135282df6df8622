/*
 * Drives the startup windows on an STA thread by raising the controls' protected On* methods
 * through TestSupport.Raise instead of real input. Click, ClickAt and ClickAnswering are shared
 * with the other UI test classes. ClickAnswering lets a click that opens message windows return,
 * and collects what those windows said.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _evvaRen;
using LayeredSkin.Controls;
using Xunit;

namespace evvaRen.Tests
{
    /// <summary>The program's start: login window, hub and its menu, message and about windows.</summary>
    public class ProgramTests
    {
        internal static void Click(Control c)
        {
            TestSupport.Raise(c, "OnClick", EventArgs.Empty);
        }

        /// <summary>A click of the user at a point of a LayeredSkin host control.</summary>
        internal static void ClickAt(Control host, int x, int y)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            // Down then up at the same point and with the same arguments, which is what the
            // LayeredSkin host treats as a click.
            TestSupport.Raise(host, "OnMouseDown", e);
            TestSupport.Raise(host, "OnMouseUp", e);
        }

        /// <summary>Clicks, and closes the message windows the click opens, returning their texts.</summary>
        internal static List<string> ClickAnswering(Control button)
        {
            List<string> messages = new List<string>();
            // A WinForms timer ticks only while a message loop pumps, as it does inside a modal
            // window. It is started before the click so it can close windows that would otherwise
            // block Click from returning.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Copied with ToList because closing a window changes Application.OpenForms while
                // it is being enumerated.
                foreach (MsgWindow w in Application.OpenForms.OfType<MsgWindow>().ToList())
                {
                    messages.Add(TestSupport.Field<LayeredLabel>(w, "LblMsg").Text);
                    w.Close();
                }
            };
            timer.Start();
            Click(button);
            timer.Dispose();
            return messages;
        }

        [Fact]
        public void OfflineLoginReachesTheHub()
        {
            TestSupport.Sta(() =>
            {
                LoginForm login = new LoginForm();
                login.Show();
                Click(TestSupport.Field<Control>(login, "BtnOffline"));
                MainForm hub = Application.OpenForms.OfType<MainForm>().Single();
                Assert.True(login.IsDisposed);
                Assert.Equal("离线模式", UserAuth.UserName);
                Assert.Equal("", UserAuth.AuthCode);
                LayeredBaseControl chip = TestSupport.Field<LayeredBaseControl>(hub, "MenuControl");
                Assert.Equal("离线模式", ((LayeredSkin.DirectUI.DuiLabel)chip.DUIControls[1]).Text);
                TestSupport.CloseAll();
            });
        }

        [Fact]
        public void HubMenuOpensOneAboutWindow()
        {
            TestSupport.Sta(() =>
            {
                MainForm hub = new MainForm();
                hub.Show();
                LayeredListBox menu = TestSupport.Field<LayeredListBox>(hub, "MenuItem");
                // A fixed height makes the list layout predictable, so the point (50,140) falls on
                // the item that opens the about window.
                menu.Height = 181;
                ClickAt(menu, 50, 140);
                AboutWindow about = AppConfig.about;
                Assert.NotNull(about);
                // A second click must reuse the open window: the same AppConfig.about, and only
                // one AboutWindow in OpenForms.
                ClickAt(menu, 50, 140);
                Assert.Same(about, AppConfig.about);
                Assert.Single(Application.OpenForms.OfType<AboutWindow>());
                about.Close();
                // Closing the window must clear AppConfig.about, so a later click creates a new
                // one.
                Assert.Null(AppConfig.about);
                TestSupport.CloseAll();
            });
        }
    }
}
