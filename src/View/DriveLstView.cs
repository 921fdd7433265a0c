using System;
using System.Windows.Forms;

namespace TORTEZA.FileSystemUIComponent.View
{
    /// <summary>
    /// The drive list of the partition view: a ListView that reports when its items scroll
    /// vertically and how far, so that the Scan buttons laid over the items can follow them.
    /// </summary>
    public class DriveLstView : ListView
    {
        /// <summary>
        /// How often the scroll offset is checked, in milliseconds. The list's scroll bars are
        /// its own, so a change of the offset is what tells that it scrolled.
        /// </summary>
        private const int SCROLL_CHECK_INTERVAL = 100;

        private Timer m_tmrScrollCheck;
        private int m_iLastPosition;

        /// <summary>
        /// Raised when the items have scrolled vertically (scroll bar, wheel or keys).
        /// </summary>
        public event ScrollEventHandler Scroll;

        public DriveLstView()
        {
            m_tmrScrollCheck = new Timer();
            m_tmrScrollCheck.Interval = SCROLL_CHECK_INTERVAL;
            m_tmrScrollCheck.Tick += new EventHandler(m_tmrScrollCheck_Tick);
        }

        /// <summary>
        /// Kept for the designer code of the host; a list view does no scaling of its own.
        /// </summary>
        public AutoScaleMode AutoScaleMode { get; set; }

        /// <summary>
        /// The vertical scroll offset in pixels: how far the first item's laid-out position lies
        /// above where it is drawn now. 0 when the list is empty or not scrolled.
        /// </summary>
        public int position
        {
            get
            {
                if (Items.Count == 0 || !IsHandleCreated)
                {
                    return 0;
                }
                return Items[0].Position.Y - Items[0].Bounds.Y;
            }
        }

        protected override void OnHandleCreated(EventArgs p_objArgs)
        {
            base.OnHandleCreated(p_objArgs);
            m_iLastPosition = position;
            m_tmrScrollCheck.Start();
        }

        protected override void OnHandleDestroyed(EventArgs p_objArgs)
        {
            m_tmrScrollCheck.Stop();
            base.OnHandleDestroyed(p_objArgs);
        }

        private void m_tmrScrollCheck_Tick(object sender, EventArgs e)
        {
            int l_iPosition = position;
            if (l_iPosition != m_iLastPosition)
            {
                int l_iOldPosition = m_iLastPosition;
                m_iLastPosition = l_iPosition;
                if (Scroll != null)
                {
                    Scroll(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, l_iOldPosition, l_iPosition, ScrollOrientation.VerticalScroll));
                }
            }
        }

        /// <summary>
        /// The controls laid over the items (the Scan buttons) never overlap one another, so their
        /// order among themselves does not matter; under Mono, reordering them (BringToFront) puts
        /// the last one moved under the list's item area, where it cannot be seen. They keep the
        /// order they were added in.
        /// </summary>
        protected override Control.ControlCollection CreateControlsInstance()
        {
            return new OverlayControlCollection(this);
        }

        /// <summary>
        /// The list's control collection, in which a change of a control's index is ignored.
        /// </summary>
        private class OverlayControlCollection : Control.ControlCollection
        {
            public OverlayControlCollection(Control p_objOwner)
                : base(p_objOwner)
            {
            }

            public override void SetChildIndex(Control p_objChild, int p_iNewIndex)
            {
            }
        }

        /// <summary>
        /// How far right of an item's position its icon starts when the icons are spaced 190 pixels
        /// apart, as the partition view asks (LVM_SETICONSPACING), and are 125 pixels wide. Mono lays
        /// the items out without that spacing, at the left edge, so the controls laid over them are
        /// moved right by this margin to keep the place they were given relative to the icon.
        /// </summary>
        private const int ICON_SPACING_MARGIN = (190 - 125) / 2;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            e.Control.Left += ICON_SPACING_MARGIN;
            base.OnControlAdded(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_tmrScrollCheck.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
