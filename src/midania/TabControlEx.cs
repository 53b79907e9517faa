using System;
using System.Windows.Forms;
using midania;

namespace midania
{
    public enum FTPOperation : int
    {
        SHOW_SETTINGS = 0,
        DOWNLOAD_FILE = 1,
        UPLOAD_FILE = 2,
        DELETE_FILE = 3,
        CHECK_EXIST_FILE = 4,
        GET_FILES = 5,
    }

    public class TabControlEx : TabControl
    {
        private bool showTabHeaders = true;
        public TabControlEx()
        {
        }

        public bool ShowTabHeaders
        {
            get
            {
                return showTabHeaders;
            }
            set
            {
                showTabHeaders = value;
            }
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                if (!ShowTabHeaders && m.Msg == 4904 && !this.DesignMode)
                {
                    m.Result = new IntPtr(1);
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            catch
            {
            }
        }
    }
}
