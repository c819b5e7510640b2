/*
 * Asks for a server URL; when shown, the prefilled address is selected so typing replaces it.
 */
using System.Windows.Forms;

namespace SolraRix
{
    public partial class GetTFSURL : Form
    {
        public GetTFSURL()
        {
            InitializeComponent();
        }

        private void GetTFSURL_Shown(object sender, System.EventArgs e)
        {
            m_TFSURL.SelectAll();
        }
    }
}
