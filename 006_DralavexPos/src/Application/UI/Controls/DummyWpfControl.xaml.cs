/*
 * Code-behind for a WPF user control; its constructor only runs InitializeComponent, which loads
 * the control's XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dralavex.Pos.Application.UI.Controls
{
    /// <summary>
    /// Interaction logic for DummyWpfControl.xaml
    /// </summary>
    public partial class DummyWpfControl : UserControl
    {
        public DummyWpfControl()
        {
            InitializeComponent();                                                
        }        
    }
}
