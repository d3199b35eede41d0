/*
 * Keeps a PictureBox's image in step with a LedState value. The State setter picks the picture
 * through Picture and, for FlashingGreen only, runs a WinForms timer that swaps between the lit
 * and unlit green pictures.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraveLia
{
    /// <summary>
    /// A status lamp: a PictureBox showing the LED picture for State. FlashingGreen alternates
    /// green on and off every half second.
    /// </summary>
    public class Led : PictureBox
    {
        /// <summary>
        /// Gray has the same value as Grey and shows the same picture.
        /// </summary>
        public enum LedState { Off, On, Red, Yellow, Green, Grey, Gold, AmberSolid, OffNormal, OffKey, FlashingGreen, Gray = Grey }

        private LedState state = LedState.Off;
        private Timer flashTimer;
        private bool flashOn;

        public Led()
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
            Image = Picture(state);
        }

        public LedState State
        {
            get { return state; }
            set
            {
                state = value;
                if (state == LedState.FlashingGreen)
                {
                    // The timer is created on the first flash and reused afterwards; Dispose
                    // releases it.
                    if (flashTimer == null)
                    {
                        flashTimer = new Timer();
                        flashTimer.Interval = 500;
                        flashTimer.Tick += delegate
                        {
                            flashOn = !flashOn;
                            Image = flashOn ? Properties.Resources.LedGreenOn : Properties.Resources.LedGreenOff;
                        };
                    }
                    // The setter shows the lit green picture below, so the first tick, after 500
                    // ms, switches to the unlit one.
                    flashOn = true;
                    flashTimer.Start();
                }
                else if (flashTimer != null)
                    flashTimer.Stop();
                Image = Picture(state);
            }
        }

        /// <summary>
        /// Off kinds show the unlit green, red or yellow lamp; Gold and AmberSolid the lit yellow.
        /// </summary>
        private static Image Picture(LedState state)
        {
            switch (state)
            {
                case LedState.On:
                case LedState.Green:
                case LedState.FlashingGreen: return Properties.Resources.LedGreenOn;
                case LedState.Red: return Properties.Resources.LedRedOn;
                case LedState.Yellow:
                case LedState.Gold:
                case LedState.AmberSolid: return Properties.Resources.LedYellowOn;
                case LedState.Grey: return Properties.Resources.LedGrey;
                case LedState.OffNormal: return Properties.Resources.LedRedOff;
                case LedState.OffKey: return Properties.Resources.LedYellowOff;
                // Only Off, or a value outside the enum, reaches this case.
                default: return Properties.Resources.LedGreenOff;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && flashTimer != null)
                flashTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
