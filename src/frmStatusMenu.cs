using System;
using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// The controls of the running effect, at the top centre of the screen: zoom in, zoom out
    /// and pan while the board is zoomed, and a close button for the zoom, the spotlight or the
    /// screen shade. With no effect it shows nothing.
    /// </summary>
    public class frmStatusMenu : frmFishEyeForm
    {
        private const float ZoomStep = 0.2f;
        private const float MinZoom = 1.2f;
        private const float MaxZoom = 4f;

        public frmStatusMenu()
        {
            Name = "frmStatusMenu";
            Text = Name;
            Magnify = false;
            Place(false);
            FishEyeList = NewList("StatusList", CFishEyeList.FishEyeFlag.BottomCenter);
            AddItem(FishEyeList, "btn_zoomreturn", "frmFishEyeSubMenu.btn_zoomreturn", "ZoomIn", null);
            AddItem(FishEyeList, "btn_zoomout", "frmFishEyeSubMenu.btn_zoomout", "ZoomOut", null);
            AddItem(FishEyeList, "btn_hand", "frmFishEyeSubMenu.btn_hand", "ZoomHand", null);
            AddItem(FishEyeList, "btn_effectclose", "frmStatusMenu.Close", "Close", null);
            foreach (CFishEyeItem item in FishEyeList)
            {
                item.Visible = false;
            }
        }

        /// <summary>
        /// With update the buttons are chosen anew for the current board's effect and the face
        /// is repainted; without, the last face is shown again. With no button the window
        /// shrinks to the smallest size, so it covers nothing.
        /// </summary>
        public void InvalidateEx(bool update)
        {
            if (!update)
            {
                InvalidateEx();
                return;
            }
            DrawVariable.DrawingType effect = CV.DrawVar.CurrentBoard.EffectMode;
            bool zoom = effect == DrawVariable.DrawingType.ZoomIn;
            bool close = zoom || effect == DrawVariable.DrawingType.Spotlight || effect == DrawVariable.DrawingType.ScreenShade;
            foreach (CFishEyeItem item in FishEyeList)
            {
                item.Visible = item.Tag == "Close" ? close : zoom;
            }
            Place(close);
            PaintBackGround();
        }

        private void Place(bool shown)
        {
            Size = shown ? new Size(320, 110) : new Size(1, 1);
            Location = new Point((Utilities.ScreenArea.Width - Width) / 2, 0);
        }

        public void ZoomIn()
        {
            Zoom(ZoomStep);
        }

        public void ZoomOut()
        {
            Zoom(-ZoomStep);
        }

        /// <summary>
        /// Changes the zoom rate by step, kept within MinZoom and MaxZoom; only while zoomed.
        /// </summary>
        private void Zoom(float step)
        {
            CBoard board = CV.DrawVar.CurrentBoard;
            if (board.EffectMode != DrawVariable.DrawingType.ZoomIn)
            {
                return;
            }
            board.Zoom.ZoomRate = Math.Max(MinZoom, Math.Min(MaxZoom, board.Zoom.ZoomRate + step));
            CV.s_frmBackgroundSurface.InvalidateEx();
            CV.s_frmDrawSurface.InvalidateEx();
        }

        /// <summary>
        /// While zoomed, dragging the board pans the zoomed view.
        /// </summary>
        public void ZoomHand()
        {
            if (CV.DrawVar.CurrentBoard.EffectMode != DrawVariable.DrawingType.ZoomIn)
            {
                return;
            }
            CV.DrawVar.MyDrawType = DrawVariable.DrawingType.ZoomMove;
            CV.s_frmMouseSurface.Cursor = CV.CursorVar.MoveCursor;
        }

        /// <summary>
        /// Ends the running effect; a tool that only served the effect gives way to Selection.
        /// </summary>
        private void CloseEffect()
        {
            CBoard board = CV.DrawVar.CurrentBoard;
            DrawVariable.DrawingType effect = board.EffectMode;
            if (effect == DrawVariable.DrawingType.ZoomIn)
            {
                CV.s_frmBackgroundSurface.FreeEffect();
            }
            else
            {
                board.EffectMode = DrawVariable.DrawingType.None;
                if (effect == DrawVariable.DrawingType.Spotlight)
                {
                    CV.s_frmEffectSurface.FreeEffect();
                }
                else
                {
                    CV.s_frmScreenShade.InvalidateEx();
                }
            }
            if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.ZoomMove || CV.DrawVar.MyDrawType == DrawVariable.DrawingType.SpotlightMove)
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick("Selection");
            }
            CV.s_frmDrawSurface.InvalidateEx();
            InvalidateEx(true);
        }

        protected override void ItemClick(CFishEyeItem item)
        {
            if (item.Tag == "ZoomIn")
            {
                ZoomIn();
            }
            else if (item.Tag == "ZoomOut")
            {
                ZoomOut();
            }
            else if (item.Tag == "ZoomHand")
            {
                ZoomHand();
            }
            else if (item.Tag == "Close")
            {
                CloseEffect();
            }
        }
    }
}
