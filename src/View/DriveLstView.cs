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
