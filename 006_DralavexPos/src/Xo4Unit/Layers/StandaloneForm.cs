/*
 * Shows a fixed-size window with five rows, each holding a handpiece drop-down and a Forward
 * button, and turns the user's actions into callbacks. Changing a drop-down fires
 * OnInstrumentChanged with that row's position and an Instrument value. Pressing Forward toggles
 * its row: the first press sends the row's selected InstrumentState through OnInstrumentForward
 * and locks out the other rows, and the second press sends STANDBY and unlocks them. Arrays
 * indexed by position 1 to 5 tie each position to its controls and its toggle flag. A single
 * shared instance is created on first use through Instance.
 */
using System;
using System.Windows.Forms;
using Dralavex.Pos.Unit.Interfaces;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    /// <summary>
    /// Standard dialog to select the hand piece instrument in each position.
    /// The Instance is used for its life cycle.
    /// </summary>
    public partial class StandaloneForm : Form
    {
        /// <summary>
        /// Signature for the callback fired when a row's drop-down changes, carrying the 1-based
        /// position and the selected instrument.
        /// </summary>
        public delegate void StandaloneOnInstrumentChanged(int position, Instrument type);
        /// <summary>
        /// Signature for the callback fired by a Forward press, carrying either the selected state
        /// or STANDBY, plus the position.
        /// </summary>
        public delegate void StandaloneOnInstrumentForward(InstrumentState state, int position);

        /// <summary>
        /// Display names shared by InitTypeCombobox and both mapping methods, so a renamed entry
        /// must still match in all three places.
        /// </summary>
        private static string SYRING_NAME = "Syring";
        private static string MICRO_MOTOR_NAME = "Micro motor";
        private static string MICRO_MOTOR_MX_NAME = "Micro motor (MX)";
        private static string TURBINE_NAME = "Turbine";
        private static string SCALER_NAME = "Scaler";
        private static string SURGE_NAME = "XO Odontosurge";
        private static string OSSEO_NAME = "XO Osseo";
        private static string CAMERA_NAME = "Camera";
        private static string LC_LAMP_NAME = "LC Lamp";

        /// <summary>
        /// dynamic event that will be fired on instrument change on the dialog
        /// </summary>
        public StandaloneOnInstrumentChanged OnInstrumentChanged;

        /// <summary>
        /// Public field left null until a subscriber assigns it, which is why each use checks it
        /// first.
        /// </summary>
        public StandaloneOnInstrumentForward OnInstrumentForward;

        /// <summary>
        /// Holds the one instance that Instance hands out.
        /// </summary>
        private static StandaloneForm standaloneForm;

        /// <summary>
        /// Created on first access and reused afterwards, so combo selections and Forward toggles
        /// persist across uses.
        /// </summary>
        internal static StandaloneForm Instance
        {
            get
            {
                if (standaloneForm == null)
                {
                    standaloneForm = new StandaloneForm();
                }
                return standaloneForm;
            }
        }

        /// <summary>
        /// Set all selection items (hand piece instruments)
        /// </summary>
        /// <param name="box"></param>
        private void InitTypeCombobox(ComboBox box)
        {
            // Clearing first means calling this again on the same box does not duplicate entries.
            box.Items.Clear();
            // The add order fixes each name's index, which the constructor's default SelectedIndex
            // values depend on.
            box.Items.Add(SYRING_NAME);
            box.Items.Add(MICRO_MOTOR_NAME);
            box.Items.Add(MICRO_MOTOR_MX_NAME);
            box.Items.Add(TURBINE_NAME);
            box.Items.Add(SCALER_NAME);
            box.Items.Add(SURGE_NAME);
            box.Items.Add(OSSEO_NAME);
            box.Items.Add(CAMERA_NAME);
            box.Items.Add(LC_LAMP_NAME);
        }

        //Forward button state
        private bool[] forward = new bool[6];

        /// <summary>
        /// Slot 0 is left empty so a position number indexes these arrays and the forward flags
        /// directly; passing 0 would hit a null control.
        /// </summary>
        private ComboBox[] comboBoxesByPosition = new ComboBox[6];
        private Button[] buttonsByPosition = new Button[6];

        public StandaloneForm()
        {
            // Must run first so the cb_type and bn_Forward fields exist before they are stored in
            // the arrays.
            InitializeComponent();

            comboBoxesByPosition[1] = cb_type1;
            comboBoxesByPosition[2] = cb_type2;
            comboBoxesByPosition[3] = cb_type3;
            comboBoxesByPosition[4] = cb_type4;
            comboBoxesByPosition[5] = cb_type5;

            buttonsByPosition[1] = bn_Forward1;
            buttonsByPosition[2] = bn_Forward2;
            buttonsByPosition[3] = bn_Forward3;
            buttonsByPosition[4] = bn_Forward4;
            buttonsByPosition[5] = bn_Forward5;

            //set items
            InitTypeCombobox(cb_type1);
            //set standard selection
            cb_type1.SelectedIndex = 1;

            // Each default SelectedIndex indexes the list built above: 1 is Micro motor, 2 Micro
            // motor (MX), 6 XO Osseo, 3 Turbine and 7 Camera. Setting it raises
            // SelectedIndexChanged, but OnInstrumentChanged is still null during construction, so
            // these defaults are not reported to subscribers.
            InitTypeCombobox(cb_type2);
            //set standard selection
            cb_type2.SelectedIndex = 2;

            InitTypeCombobox(cb_type3);
            //set standard selection
            cb_type3.SelectedIndex = 6;

            InitTypeCombobox(cb_type4);
            //set standard selection
            cb_type4.SelectedIndex = 3;

            InitTypeCombobox(cb_type5);
            //set standard selection
            cb_type5.SelectedIndex = 7;

        }
        /// <summary>
        /// Mapping combobox selections to instrument status code
        /// </summary>
        /// <param name="box"></param>
        /// <returns></returns>
        private InstrumentState GetSelectionAsInstrumentState(ComboBox box)
        {
            // SelectedItem is null when nothing is selected, and the cast then yields null.
            string selection = box.SelectedItem as string;
            if (selection == null)
            {
                return InstrumentState.EMPTY;
            }
            // A syringe reports the same EMPTY state as no selection.
            if (selection == SYRING_NAME)
            {
                return InstrumentState.EMPTY;
            }
            if (selection == MICRO_MOTOR_NAME)
            {
                return InstrumentState.MICROMOTOR;
            }
            if (selection == MICRO_MOTOR_MX_NAME)
            {
                return InstrumentState.MICROMOTOR_MX;
            }
            if (selection == TURBINE_NAME)
            {
                return InstrumentState.TURBINE_ONLY;
            }
            if (selection == SCALER_NAME)
            {
                return InstrumentState.SCALER;
            }
            if (selection == OSSEO_NAME)
            {
                return InstrumentState.OSSEO;
            }
            if (selection == SURGE_NAME)
            {
                return InstrumentState.ODONTOSURGE;
            }
            if (selection == LC_LAMP_NAME)
            {
                return InstrumentState.LC_LAMP;
            }
            if (selection == CAMERA_NAME)
            {
                return InstrumentState.CAMERA;
            }
            // Any name not matched above also falls back to EMPTY.
            return InstrumentState.EMPTY;
        }
        /// <summary>
        /// Mapping combobox selections to instrument type
        /// </summary>
        /// <param name="box"></param>
        /// <returns></returns>
        private Instrument GetSelectionAsInstrument(ComboBox box)
            
        {
            // Same lookup as GetSelectionAsInstrumentState but yields an Instrument for the change
            // callback; a syringe or no selection gives NONE.
            string selection = box.SelectedItem as string;
            if (selection == null)
            {
                return Instrument.NONE;
            }
            if (selection == SYRING_NAME)
            {
                return Instrument.NONE;
            }
            if (selection == MICRO_MOTOR_NAME)
            {
                return Instrument.MICRO_MOTOR;
            }
            if (selection == MICRO_MOTOR_MX_NAME)
            {
                return Instrument.MICRO_MOTOR_MX;
            }
            if (selection == TURBINE_NAME)
            {
                return Instrument.TURBINE;
            }
            if (selection == SCALER_NAME)
            {
                return Instrument.SCALER;
            }
            if (selection == OSSEO_NAME)
            {
                return Instrument.OSSEO;
            }
            if (selection == SURGE_NAME)
            {
                return Instrument.ODONTOSURGE;
            }
            if (selection == LC_LAMP_NAME)
            {
                return Instrument.LC_LAMP;
            }
            if (selection == CAMERA_NAME)
            {
                return Instrument.CAMERA;
            }
            return Instrument.NONE;
        }


        private void StandaloneForm_Load(object sender, EventArgs e)
        {
        }

        private void DisableAllButtons()
        {
            bn_Forward1.Enabled = false;
            bn_Forward2.Enabled = false;
            bn_Forward3.Enabled = false;
            bn_Forward4.Enabled = false;
            bn_Forward5.Enabled = false;
        }
        private void EnableAllButtons()
        {
            bn_Forward1.Enabled = true;
            bn_Forward2.Enabled = true;
            bn_Forward3.Enabled = true;
            bn_Forward4.Enabled = true;
            bn_Forward5.Enabled = true;
        }

        private void bn_Forward1_Click(object sender, EventArgs e)
        {
            ProcessForward(1);
        }

        /// <summary>
        /// Example: with position 3 idle and XO Osseo selected, a press sends OSSEO for 3, disables
        /// every other button and sets forward[3]; a second press sends STANDBY for 3, enables all
        /// five and clears forward[3].
        /// </summary>
        private void ProcessForward(int position)
        {
            if (forward[position])
            {
                //forwarding discharge mode
                if (OnInstrumentForward != null)
                {
                    // STANDBY ends the forwarding for this position regardless of what is now
                    // selected in its drop-down.
                    OnInstrumentForward(InstrumentState.STANDBY, position);
                }
                // Re-enabling every button lets any position be forwarded next.
                EnableAllButtons();
            }
            else
            {
                //forwarding instrument type
                if (OnInstrumentForward != null)
                {
                    // The selection is read at press time; changing the drop-down while forwarded
                    // does not resend a state.
                    OnInstrumentForward(GetSelectionAsInstrumentState(comboBoxesByPosition[position]), position);
                }
                DisableAllButtons();
                // Restores only this row's button so the same position can be pressed again to end
                // forwarding.
                buttonsByPosition[position].Enabled = true;
            }
            // The flag flips after the callback, so if the callback throws, neither the flag nor
            // the button states change.
            forward[position] = !forward[position];
        }

        private void bn_Forward2_Click(object sender, EventArgs e)
        {
            ProcessForward(2);
        }

        private void bn_Forward3_Click(object sender, EventArgs e)
        {
            ProcessForward(3);
        }

        private void bn_Forward4_Click(object sender, EventArgs e)
        {
            ProcessForward(4);
        }

        private void bn_Forward5_Click(object sender, EventArgs e)
        {
            ProcessForward(5);
        }

        /// <summary>
        /// Reports every selection change for position 1, whether made by the user or by code.
        /// </summary>
        private void cb_type1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnInstrumentChanged != null)
            {
                OnInstrumentChanged(1, GetSelectionAsInstrument(cb_type1));
            }

        }

        private void cb_type5_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnInstrumentChanged != null)
            {
                OnInstrumentChanged(5, GetSelectionAsInstrument(cb_type5));
            }
        }

        private void cb_type4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnInstrumentChanged != null)
            {
                OnInstrumentChanged(4, GetSelectionAsInstrument(cb_type4));
            }
        }

        private void cb_type3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnInstrumentChanged != null)
            {
                OnInstrumentChanged(3, GetSelectionAsInstrument(cb_type3));
            }
        }

        private void cb_type2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnInstrumentChanged != null)
            {
                OnInstrumentChanged(2, GetSelectionAsInstrument(cb_type2));
            }

        }

    }
}
