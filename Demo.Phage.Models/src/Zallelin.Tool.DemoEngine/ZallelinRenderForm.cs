using System.Windows.Forms;

namespace Zallelin.Tool.DemoEngine
{
    public class ZallelinRenderForm : Form
    {
    }
}
