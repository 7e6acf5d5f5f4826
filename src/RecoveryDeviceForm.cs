using System.Windows.Forms;

namespace LordeFen
{
    /// <summary>The recovery screen. No menu node opens it yet.</summary>
    public class RecoveryDeviceForm : Form
    {
    }
}
