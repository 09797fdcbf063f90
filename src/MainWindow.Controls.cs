/*
 * Builds the whole window in code: InitializeComponent creates every control through small factory
 * helpers that each attach one handler, places each group in a WrapPanel in argument order, and
 * nests those panels in tab items under the root tab control. The Advanced tab, the Maintenance
 * tab and the LUT page are each wrapped by Covered in a one-cell grid, with a cover box, hint
 * label and password box stacked over the content. Every control is kept in an internal field, so
 * the handlers elsewhere in this partial class reach them by name. All those fields are null until
 * InitializeComponent has run, so it must run before any handler touches them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace StyleWindow
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        internal Grid LayoutRoot;
        /// <summary>
        /// TC holds the Basic, Advanced and Maintenance tabs in that order, and each owns its own
        /// inner tab control; TC is the only tab control given a SelectionChanged handler.
        /// </summary>
        internal TabControl TC, Basic_TC, Advanced_TC, Maintenance_TC;
        /// <summary>
        /// Maintenance_TC receives Page5, then Page3, then Page6, so the tab order on screen does
        /// not follow the page numbers.
        /// </summary>
        internal TabItem Basic, Operator, Advanced, Engineer, Pulse_Shaping, Maintenance, Page5, Page3, Page6;

        ///////////////// Operator /////////////////
        internal Button Searchbtn, Open, Report, Reset;
        /// <summary>
        /// operating_mode starts with two items: mode 0 at index 0 and mode 1 at index 1. CB gets
        /// no items and no handler here.
        /// </summary>
        internal ComboBox CB, operating_mode;
        internal Label Indicator_pic, Indicator_name;
        /// <summary>
        /// PRF, MCS and PSN pass typed text through NumberValidationTextBox and act on KeyDown. CMD
        /// takes free text, and RES and Display have no handler.
        /// </summary>
        internal TextBox CMD, RES, Display, PRF, MCS, PSN;
        /// <summary>
        /// No GroupName is set, so WPF groups radio buttons by their parent. All eight sit in the
        /// same Operator WrapPanel, so checking any one of them unchecks the other seven.
        /// </summary>
        internal RadioButton ADC_on, ADC_off, Alignment_on, Alignment_off, SHT_on, SHT_off, Sleep_on, Sleep_off;

        ///////////////// Engineer /////////////////
        internal CheckBox PRF_cb, MCS_cb, PSN_cb, TEV_cb, TLA_cb, TD1_cb, TD2_cb, TD3_cb, TD4_cb, TK1_cb, TK2_cb;
        internal TextBox Mon1, Mon2, Mon3, Mon4, FB1, FB2, FB3, FB4;
        internal CheckBox LSQW, REP, IsToMainboard;
        /// <summary>
        /// slValue's minimum is update_speed as it stands when InitializeComponent runs, and its
        /// maximum is 10. interval shows the same starting number but is not bound to the slider.
        /// </summary>
        internal Slider slValue;
        internal TextBox interval, TK1, T1S, TK2, T2S;
        internal Button T1S_up, T1S_down, T2S_up, T2S_down;
        internal ComboBox Indexing_Mode_CB;
        internal Button IDX;
        internal TextBox TEV, TLA, TD1, TD2, TD3, TD4, Current_pw, New_pw;
        internal Button Show, Change;

        ///////////////// Pulse shaping /////////////////
        internal Button DPK_Load;
        /// <summary>
        /// Each DKn entry box pairs with DKn_2, which updateAll fills with the device readback and
        /// which the up and down buttons parse. Only the DKn box sends on Return.
        /// </summary>
        internal TextBox DK0, DK0_2, DK1, DK1_2, DK2, DK2_2, DK3, DK3_2, DK4, DK4_2;
        internal TextBox DK5, DK5_2, DK6, DK6_2, DK7, DK7_2, DK8, DK8_2, DK9, DK9_2;
        internal Button DK0_up, DK0_down, DK1_up, DK1_down, DK2_up, DK2_down, DK3_up, DK3_down, DK4_up, DK4_down;
        internal Button DK5_up, DK5_down, DK6_up, DK6_down, DK7_up, DK7_down, DK8_up, DK8_down, DK9_up, DK9_down;
        /// <summary>
        /// DKA to DKF have no KeyDown handler, so they are sent only through their load buttons.
        /// Each slider is held to whole values from 0 to 255.
        /// </summary>
        internal TextBox DKA, DKA_2, DKB, DKB_2, DKC, DKC_2, DKD, DKD_2, DKE, DKE_2, DKF, DKF_2;
        internal Slider dka, dkb, dkc, dkd, dke, dkf;
        internal Button DKA_load, DKB_load, DKC_load, DKD_load, DKE_load, DKF_load;
        internal TextBox Advanced_Cover;
        internal Label Advanced_pw_hint;
        internal PasswordBox Advanced_pw;

        ///////////////// Page5  LUT /////////////////
        internal Label PSN_IND;
        /// <summary>
        /// Act_1 to Act_4 are digit-filtered with no key handler, while Set_1 to Set_4 and
        /// PRF_to_LUT send on KeyDown.
        /// </summary>
        internal TextBox Act_1, Act_2, Act_3, Act_4, Set_1, Set_2, Set_3, Set_4, PRF_to_LUT;
        /// <summary>
        /// Sel_PSN_CB and EST_PSN_CB both list 1 to 10 as text. Del_PRF_CB and EST_PSN_CB have no
        /// handler.
        /// </summary>
        internal ComboBox Sel_PRF_CB, Del_PRF_CB, Sel_PSN_CB;
        internal Label Add_PRF;
        internal Button Del_PRF, Update_Act_Value, Save_LUT, UpdateList;
        internal TextBox EST_PRF;
        internal ComboBox EST_PSN_CB;
        internal Button Get_EST;
        internal TextBox EST_ID1, EST_ID2, EST_ID3, EST_MCP, CMD_2, RET_2, LUT_link;
        internal Button Print_txt_LUT, Browse_LUT, Load_txt_LUT, Print_R_txt_LUT;
        /// <summary>
        /// Ten rows of four boxes: rows 1 to 9 are named DATA plus row and column digits, and the
        /// tenth row uses DATAX. Each row has its own Load_row button.
        /// </summary>
        internal TextBox DATA11, DATA12, DATA13, DATA14, DATA21, DATA22, DATA23, DATA24;
        internal TextBox DATA31, DATA32, DATA33, DATA34, DATA41, DATA42, DATA43, DATA44;
        internal TextBox DATA51, DATA52, DATA53, DATA54, DATA61, DATA62, DATA63, DATA64;
        internal TextBox DATA71, DATA72, DATA73, DATA74, DATA81, DATA82, DATA83, DATA84;
        internal TextBox DATA91, DATA92, DATA93, DATA94, DATAX1, DATAX2, DATAX3, DATAX4;
        internal Button Load_row_1, Load_row_2, Load_row_3, Load_row_4, Load_row_5;
        internal Button Load_row_6, Load_row_7, Load_row_8, Load_row_9, Load_row_10;
        internal Button UpdateLUT, CopyRow1;
        internal TextBox Cover5;
        internal Label pw_hint5;
        internal PasswordBox page5_pw;

        ///////////////// Page3  Indexing /////////////////
        internal Button Update_Indexing;
        internal TextBox MTI, MSN, ATI, ASN, Password;
        /// <summary>
        /// These labels are created empty and placed between the Page3 boxes; no text is set on
        /// them here.
        /// </summary>
        internal Label l6, l7, l0, l3, l4, l5, l9, l10;
        internal Button Save;
        /// <summary>
        /// Save_Click reads disable_password, cmd_enabled, disable_CID and SMR_display with
        /// Convert.ToBoolean, so each must hold True or False for a save to succeed.
        /// </summary>
        internal TextBox Decrypt_test, disable_password, cmd_enabled, CID_display, disable_CID, PRF_delay_t, SMR_display;

        ///////////////// Page6  Maintenance /////////////////
        internal Button Check_Connection, Firmware, Upgrade, Full_Erase, Erase_Configuration;
        internal TextBox Image, Progress;
        internal Button Browse_input_format;
        internal TextBox Input_format_link;
        internal Button Print_parameters_txt_report, Browse_parameters_txt_report;
        internal TextBox Parameter_txt_report_link;
        internal Button Load_txt_report;
        internal TextBox Maintenance_Cover;
        internal Label Maintenance_pw_hint;
        internal PasswordBox Maintenance_pw;

        internal Button Help;
        internal Label current_version;

        /// <summary>
        /// Every control is built and wired here in code. SelectionChanged bubbles, so the TC
        /// handler also receives changes from the inner tab controls and combo boxes. Help and
        /// current_version share LayoutRoot's single cell with TC and are drawn over it.
        /// </summary>
        public void InitializeComponent()
        {
            LayoutRoot = new Grid();
            TC = new TabControl();
            TC.SelectionChanged += TC_SelectionChanged;

            ///////////////// Basic /////////////////
            Basic = new TabItem();
            Basic_TC = new TabControl();
            Operator = new TabItem();

            Searchbtn = ClickButton(Searchbtn_Click);
            Open = ClickButton(Open_Click);
            CB = new ComboBox();
            Indicator_pic = new Label();
            Indicator_name = new Label();
            CMD = KeyBox(CMD_KeyDown);
            RES = new TextBox();
            Report = ClickButton(Report_Click);
            Reset = ClickButton(Reset_Click);
            Display = new TextBox();
            PRF = DigitBox(PRF_KeyDown);
            MCS = DigitBox(MCS_KeyDown);
            PSN = DigitBox(PSN_KeyDown);
            operating_mode = ClosingCombo(operating_mode_DropDownClosed);
            operating_mode.Items.Add("mode 0");
            operating_mode.Items.Add("mode 1");
            ADC_on = ClickRadio(ADC_on_Click);
            ADC_off = ClickRadio(ADC_off_Click);
            Alignment_on = ClickRadio(Alignment_on_Click);
            Alignment_off = ClickRadio(Alignment_off_Click);
            SHT_on = ClickRadio(SHT_on_Click);
            SHT_off = ClickRadio(SHT_off_Click);
            Sleep_on = ClickRadio(Sleep_on_Click);
            Sleep_off = ClickRadio(Sleep_off_Click);

            Operator.Content = Panel(Searchbtn, Open, CB, Indicator_pic, Indicator_name, CMD, RES, Report, Reset,
                Display, PRF, MCS, PSN, operating_mode, ADC_on, ADC_off, Alignment_on, Alignment_off,
                SHT_on, SHT_off, Sleep_on, Sleep_off);
            Basic_TC.Items.Add(Operator);
            Basic.Content = Basic_TC;
            TC.Items.Add(Basic);

            ///////////////// Advanced /////////////////
            Advanced = new TabItem();
            Advanced_TC = new TabControl();

            // Engineer
            Engineer = new TabItem();
            PRF_cb = new CheckBox();
            MCS_cb = new CheckBox();
            PSN_cb = new CheckBox();
            TEV_cb = new CheckBox();
            TLA_cb = new CheckBox();
            TD1_cb = new CheckBox();
            TD2_cb = new CheckBox();
            TD3_cb = new CheckBox();
            TD4_cb = new CheckBox();
            TK1_cb = new CheckBox();
            TK2_cb = new CheckBox();
            Mon1 = new TextBox();
            Mon2 = new TextBox();
            Mon3 = new TextBox();
            Mon4 = new TextBox();
            FB1 = new TextBox();
            FB2 = new TextBox();
            FB3 = new TextBox();
            FB4 = new TextBox();
            LSQW = ClickCheck(LSQW_Click);
            REP = ClickCheck(REP_Click);
            IsToMainboard = new CheckBox();
            slValue = ChangingSlider(update_speed, 10, slValue_ValueChanged);
            interval = DigitBox();
            interval.Text = update_speed.ToString();
            TK1 = new TextBox();
            T1S = new TextBox();
            T1S_up = ClickButton(T1S_up_Click);
            T1S_down = ClickButton(T1S_down_Click);
            TK2 = new TextBox();
            T2S = new TextBox();
            T2S_up = ClickButton(T2S_up_Click);
            T2S_down = ClickButton(T2S_down_Click);
            Indexing_Mode_CB = ClosingCombo(Indexing_Mode_CB_DropDownClosed);
            Indexing_Mode_CB.Items.Add("Manual");
            Indexing_Mode_CB.Items.Add("Auto");
            IDX = ClickButton(IDX_Click);
            TEV = new TextBox();
            TLA = new TextBox();
            TD1 = new TextBox();
            TD2 = new TextBox();
            TD3 = new TextBox();
            TD4 = new TextBox();
            Current_pw = new TextBox();
            New_pw = new TextBox();
            Show = ClickButton(Show_Click);
            Change = ClickButton(Change_Click);

            Engineer.Content = Panel(PRF_cb, MCS_cb, PSN_cb, TEV_cb, TLA_cb, TD1_cb, TD2_cb, TD3_cb, TD4_cb, TK1_cb, TK2_cb,
                Mon1, Mon2, Mon3, Mon4, FB1, FB2, FB3, FB4, LSQW, REP, IsToMainboard, slValue, interval,
                TK1, T1S, T1S_up, T1S_down, TK2, T2S, T2S_up, T2S_down, Indexing_Mode_CB, IDX,
                TEV, TLA, TD1, TD2, TD3, TD4, Current_pw, New_pw, Show, Change);
            Advanced_TC.Items.Add(Engineer);

            // Pulse shaping
            Pulse_Shaping = new TabItem();
            DPK_Load = ClickButton(DPK_Load_Click);

            DK0 = DigitBox(DK0_KeyDown);
            DK0_2 = DigitBox();
            DK0_up = ClickButton(DK0_up_Click);
            DK0_down = ClickButton(DK0_down_Click);
            DK1 = DigitBox(DK1_KeyDown);
            DK1_2 = DigitBox();
            DK1_up = ClickButton(DK1_up_Click);
            DK1_down = ClickButton(DK1_down_Click);
            DK2 = DigitBox(DK2_KeyDown);
            DK2_2 = DigitBox();
            DK2_up = ClickButton(DK2_up_Click);
            DK2_down = ClickButton(DK2_down_Click);
            DK3 = DigitBox(DK3_KeyDown);
            DK3_2 = DigitBox();
            DK3_up = ClickButton(DK3_up_Click);
            DK3_down = ClickButton(DK3_down_Click);
            DK4 = DigitBox(DK4_KeyDown);
            DK4_2 = DigitBox();
            DK4_up = ClickButton(DK4_up_Click);
            DK4_down = ClickButton(DK4_down_Click);
            DK5 = DigitBox(DK5_KeyDown);
            DK5_2 = DigitBox();
            DK5_up = ClickButton(DK5_up_Click);
            DK5_down = ClickButton(DK5_down_Click);
            DK6 = DigitBox(DK6_KeyDown);
            DK6_2 = DigitBox();
            DK6_up = ClickButton(DK6_up_Click);
            DK6_down = ClickButton(DK6_down_Click);
            DK7 = DigitBox(DK7_KeyDown);
            DK7_2 = DigitBox();
            DK7_up = ClickButton(DK7_up_Click);
            DK7_down = ClickButton(DK7_down_Click);
            DK8 = DigitBox(DK8_KeyDown);
            DK8_2 = DigitBox();
            DK8_up = ClickButton(DK8_up_Click);
            DK8_down = ClickButton(DK8_down_Click);
            DK9 = DigitBox(DK9_KeyDown);
            DK9_2 = DigitBox();
            DK9_up = ClickButton(DK9_up_Click);
            DK9_down = ClickButton(DK9_down_Click);

            DKA = DigitBox();
            DKA_2 = DigitBox();
            dka = ChangingSlider(0, 255, dka_ValueChanged);
            DKA_load = ClickButton(DKA_load_Click);
            DKB = DigitBox();
            DKB_2 = DigitBox();
            dkb = ChangingSlider(0, 255, dkb_ValueChanged);
            DKB_load = ClickButton(DKB_load_Click);
            DKC = DigitBox();
            DKC_2 = DigitBox();
            dkc = ChangingSlider(0, 255, dkc_ValueChanged);
            DKC_load = ClickButton(DKC_load_Click);
            DKD = DigitBox();
            DKD_2 = DigitBox();
            dkd = ChangingSlider(0, 255, dkd_ValueChanged);
            DKD_load = ClickButton(DKD_load_Click);
            DKE = DigitBox();
            DKE_2 = DigitBox();
            dke = ChangingSlider(0, 255, dke_ValueChanged);
            DKE_load = ClickButton(DKE_load_Click);
            DKF = DigitBox();
            DKF_2 = DigitBox();
            dkf = ChangingSlider(0, 255, dkf_ValueChanged);
            DKF_load = ClickButton(DKF_load_Click);

            Pulse_Shaping.Content = Panel(DPK_Load,
                DK0, DK0_2, DK0_up, DK0_down, DK1, DK1_2, DK1_up, DK1_down,
                DK2, DK2_2, DK2_up, DK2_down, DK3, DK3_2, DK3_up, DK3_down,
                DK4, DK4_2, DK4_up, DK4_down, DK5, DK5_2, DK5_up, DK5_down,
                DK6, DK6_2, DK6_up, DK6_down, DK7, DK7_2, DK7_up, DK7_down,
                DK8, DK8_2, DK8_up, DK8_down, DK9, DK9_2, DK9_up, DK9_down,
                DKA, DKA_2, dka, DKA_load, DKB, DKB_2, dkb, DKB_load,
                DKC, DKC_2, dkc, DKC_load, DKD, DKD_2, dkd, DKD_load,
                DKE, DKE_2, dke, DKE_load, DKF, DKF_2, dkf, DKF_load);
            Advanced_TC.Items.Add(Pulse_Shaping);

            Advanced_Cover = new TextBox();
            Advanced_pw_hint = new Label();
            Advanced_pw = KeyPassword(Advanced_pw_KeyDown);
            Advanced.Content = Covered(Advanced_TC, Advanced_Cover, Advanced_pw_hint, Advanced_pw);
            TC.Items.Add(Advanced);

            ///////////////// Maintenance /////////////////
            Maintenance = new TabItem();
            Maintenance_TC = new TabControl();

            // Page5  LUT
            Page5 = new TabItem();
            PSN_IND = new Label();
            Act_1 = DigitBox();
            Act_2 = DigitBox();
            Act_3 = DigitBox();
            Act_4 = DigitBox();
            Set_1 = DigitBox(Set_1_KeyDown);
            Set_2 = DigitBox(Set_2_KeyDown);
            Set_3 = DigitBox(Set_3_KeyDown);
            Set_4 = DigitBox(Set_4_KeyDown);
            PRF_to_LUT = DigitBox(PRF_to_LUT_KeyDown);
            Sel_PRF_CB = ClosingCombo(Sel_PRF_CB_DropDownClosed);
            Del_PRF_CB = new ComboBox();
            Sel_PSN_CB = ClosingCombo(Sel_PSN_CB_DropDownClosed);
            Add_PRF = new Label();
            Del_PRF = ClickButton(Del_PRF_Click);
            Update_Act_Value = ClickButton(Update_Act_Value_Click);
            Save_LUT = ClickButton(Save_LUT_Click);
            UpdateList = ClickButton(UpdateList_Click);
            EST_PRF = DigitBox();
            EST_PSN_CB = new ComboBox();
            // The ten positions, shown as 1 to 10: index i is position i + 1.
            for (int i = 1; i <= 10; i++)
            {
                Sel_PSN_CB.Items.Add(i.ToString());
                EST_PSN_CB.Items.Add(i.ToString());
            }
            Get_EST = ClickButton(Get_EST_Click);
            EST_ID1 = new TextBox();
            EST_ID2 = new TextBox();
            EST_ID3 = new TextBox();
            EST_MCP = new TextBox();
            CMD_2 = KeyBox(CMD_2_KeyDown);
            RET_2 = new TextBox();
            LUT_link = new TextBox();
            Print_txt_LUT = ClickButton(Print_txt_LUT_Click);
            Browse_LUT = ClickButton(Browse_LUT_Click);
            Load_txt_LUT = ClickButton(Load_txt_LUT_Click);
            Print_R_txt_LUT = ClickButton(Print_R_txt_LUT_Click);

            DATA11 = DigitBox();
            DATA12 = DigitBox();
            DATA13 = DigitBox();
            DATA14 = DigitBox();
            DATA21 = DigitBox();
            DATA22 = DigitBox();
            DATA23 = DigitBox();
            DATA24 = DigitBox();
            DATA31 = DigitBox();
            DATA32 = DigitBox();
            DATA33 = DigitBox();
            DATA34 = DigitBox();
            DATA41 = DigitBox();
            DATA42 = DigitBox();
            DATA43 = DigitBox();
            DATA44 = DigitBox();
            DATA51 = DigitBox();
            DATA52 = DigitBox();
            DATA53 = DigitBox();
            DATA54 = DigitBox();
            DATA61 = DigitBox();
            DATA62 = DigitBox();
            DATA63 = DigitBox();
            DATA64 = DigitBox();
            DATA71 = DigitBox();
            DATA72 = DigitBox();
            DATA73 = DigitBox();
            DATA74 = DigitBox();
            DATA81 = DigitBox();
            DATA82 = DigitBox();
            DATA83 = DigitBox();
            DATA84 = DigitBox();
            DATA91 = DigitBox();
            DATA92 = DigitBox();
            DATA93 = DigitBox();
            DATA94 = DigitBox();
            DATAX1 = DigitBox();
            DATAX2 = DigitBox();
            DATAX3 = DigitBox();
            DATAX4 = DigitBox();

            Load_row_1 = ClickButton(Load_row_1_Click);
            Load_row_2 = ClickButton(Load_row_2_Click);
            Load_row_3 = ClickButton(Load_row_3_Click);
            Load_row_4 = ClickButton(Load_row_4_Click);
            Load_row_5 = ClickButton(Load_row_5_Click);
            Load_row_6 = ClickButton(Load_row_6_Click);
            Load_row_7 = ClickButton(Load_row_7_Click);
            Load_row_8 = ClickButton(Load_row_8_Click);
            Load_row_9 = ClickButton(Load_row_9_Click);
            Load_row_10 = ClickButton(Load_row_10_Click);
            UpdateLUT = ClickButton(UpdateLUT_Click);
            CopyRow1 = ClickButton(CopyRow1_Click);

            WrapPanel page5_panel = Panel(PSN_IND, Act_1, Act_2, Act_3, Act_4, Set_1, Set_2, Set_3, Set_4, PRF_to_LUT,
                Sel_PRF_CB, Del_PRF_CB, Sel_PSN_CB, Add_PRF, Del_PRF, Update_Act_Value, Save_LUT, UpdateList,
                EST_PRF, EST_PSN_CB, Get_EST, EST_ID1, EST_ID2, EST_ID3, EST_MCP, CMD_2, RET_2, LUT_link,
                Print_txt_LUT, Browse_LUT, Load_txt_LUT, Print_R_txt_LUT,
                DATA11, DATA12, DATA13, DATA14, DATA21, DATA22, DATA23, DATA24,
                DATA31, DATA32, DATA33, DATA34, DATA41, DATA42, DATA43, DATA44,
                DATA51, DATA52, DATA53, DATA54, DATA61, DATA62, DATA63, DATA64,
                DATA71, DATA72, DATA73, DATA74, DATA81, DATA82, DATA83, DATA84,
                DATA91, DATA92, DATA93, DATA94, DATAX1, DATAX2, DATAX3, DATAX4,
                Load_row_1, Load_row_2, Load_row_3, Load_row_4, Load_row_5,
                Load_row_6, Load_row_7, Load_row_8, Load_row_9, Load_row_10,
                UpdateLUT, CopyRow1);

            Cover5 = new TextBox();
            pw_hint5 = new Label();
            page5_pw = KeyPassword(page5_pw_KeyDown);
            Page5.Content = Covered(page5_panel, Cover5, pw_hint5, page5_pw);
            Maintenance_TC.Items.Add(Page5);

            // Page3  Indexing
            Page3 = new TabItem();
            Update_Indexing = ClickButton(Update_Indexing_Click);
            MTI = DigitBox(MTI_KeyDown);
            MSN = DigitBox(MSN_KeyDown);
            ATI = DigitBox(ATI_KeyDown);
            ASN = DigitBox(ASN_KeyDown);
            Password = new TextBox();
            l6 = new Label();
            Save = ClickButton(Save_Click);
            l7 = new Label();
            Decrypt_test = KeyBox(Decrypt_test_KeyDown);
            l0 = new Label();
            disable_password = new TextBox();
            l3 = new Label();
            cmd_enabled = new TextBox();
            l4 = new Label();
            CID_display = new TextBox();
            l5 = new Label();
            disable_CID = new TextBox();
            l9 = new Label();
            PRF_delay_t = DigitBox();
            l10 = new Label();
            SMR_display = new TextBox();

            Page3.Content = Panel(Update_Indexing, MTI, MSN, ATI, ASN, Password, l6, Save, l7, Decrypt_test,
                l0, disable_password, l3, cmd_enabled, l4, CID_display, l5, disable_CID,
                l9, PRF_delay_t, l10, SMR_display);
            Maintenance_TC.Items.Add(Page3);

            // Page6  Maintenance
            Page6 = new TabItem();
            Check_Connection = ClickButton(Check_Connection_Click);
            Firmware = ClickButton(Firmware_Click);
            Image = new TextBox();
            Upgrade = ClickButton(Upgrade_Click);
            Full_Erase = ClickButton(Full_Erase_Click);
            Erase_Configuration = ClickButton(Erase_Configuration_Click);
            Progress = new TextBox();
            Browse_input_format = ClickButton(Browse_input_format_Click);
            Input_format_link = new TextBox();
            Print_parameters_txt_report = ClickButton(Print_parameters_txt_report_Click);
            Browse_parameters_txt_report = ClickButton(Browse_parameters_txt_report_Click);
            Parameter_txt_report_link = new TextBox();
            Load_txt_report = ClickButton(Load_txt_report_Click);

            Page6.Content = Panel(Check_Connection, Firmware, Image, Upgrade, Full_Erase, Erase_Configuration, Progress,
                Browse_input_format, Input_format_link, Print_parameters_txt_report, Browse_parameters_txt_report,
                Parameter_txt_report_link, Load_txt_report);
            Maintenance_TC.Items.Add(Page6);

            Maintenance_Cover = new TextBox();
            Maintenance_pw_hint = new Label();
            Maintenance_pw = KeyPassword(Maintenance_pw_KeyDown);
            Maintenance.Content = Covered(Maintenance_TC, Maintenance_Cover, Maintenance_pw_hint, Maintenance_pw);
            TC.Items.Add(Maintenance);

            Help = new Button();
            current_version = new Label();

            LayoutRoot.Children.Add(TC);
            LayoutRoot.Children.Add(Help);
            LayoutRoot.Children.Add(current_version);
            Content = LayoutRoot;
        }

        /// <summary>
        /// This is an instance method, unlike the other factories, because NumberValidationTextBox
        /// is an instance handler. PreviewTextInput runs before the text reaches the box, so the
        /// handler can reject a keystroke by marking it handled.
        /// </summary>
        TextBox DigitBox()
        {
            TextBox box = new TextBox();
            box.PreviewTextInput += NumberValidationTextBox;
            return box;
        }

        /// <summary>
        /// KeyDown is raised before text input, so the key handler still sees keys that the digit
        /// filter rejects.
        /// </summary>
        TextBox DigitBox(KeyEventHandler keyDown)
        {
            TextBox box = DigitBox();
            box.KeyDown += keyDown;
            return box;
        }

        /// <summary>
        /// A plain text box whose only wiring is KeyDown, with no digit filter. It is used for CMD,
        /// CMD_2 and Decrypt_test, where commands or a pass phrase must be typed freely.
        /// </summary>
        static TextBox KeyBox(KeyEventHandler keyDown)
        {
            TextBox box = new TextBox();
            box.KeyDown += keyDown;
            return box;
        }

        /// <summary>
        /// PasswordBox has no Text property, so handlers must read its Password property.
        /// </summary>
        static PasswordBox KeyPassword(KeyEventHandler keyDown)
        {
            PasswordBox box = new PasswordBox();
            box.KeyDown += keyDown;
            return box;
        }

        static Button ClickButton(RoutedEventHandler click)
        {
            Button button = new Button();
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Click is raised by user action, not by setting IsChecked from code, so changing the
        /// radio from code does not run its handler.
        /// </summary>
        static RadioButton ClickRadio(RoutedEventHandler click)
        {
            RadioButton radio = new RadioButton();
            radio.Click += click;
            return radio;
        }

        /// <summary>
        /// As with ClickRadio, setting IsChecked from code does not raise Click.
        /// </summary>
        static CheckBox ClickCheck(RoutedEventHandler click)
        {
            CheckBox check = new CheckBox();
            check.Click += click;
            return check;
        }

        /// <summary>
        /// DropDownClosed fires on every close, even when the drop-down is dismissed without a new
        /// choice, so the handler also runs when the selection is unchanged.
        /// </summary>
        static ComboBox ClosingCombo(EventHandler dropDownClosed)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownClosed += dropDownClosed;
            return combo;
        }

        /// <summary>
        /// Snapping to the default tick frequency of 1 keeps the value whole. The bounds are set
        /// before the handler is attached, so their coercion of the value does not reach it.
        /// </summary>
        static Slider ChangingSlider(double minimum, double maximum, RoutedPropertyChangedEventHandler<double> valueChanged)
        {
            Slider slider = new Slider();
            slider.Minimum = minimum;
            slider.Maximum = maximum;
            slider.IsSnapToTickEnabled = true;
            slider.ValueChanged += valueChanged;
            return slider;
        }

        /// <summary>
        /// WrapPanel lays out children in argument order, so reordering the arguments moves the
        /// controls on screen.
        /// </summary>
        static WrapPanel Panel(params UIElement[] children)
        {
            WrapPanel panel = new WrapPanel();
            foreach (UIElement child in children)
            {
                panel.Children.Add(child);
            }
            return panel;
        }

        // The cover, its hint and the password box lie on top of the protected content
        static Grid Covered(UIElement content, TextBox cover, Label hint, PasswordBox password)
        {
            // Children with no row or column share one cell, and later children draw above earlier
            // ones. The content must be added first. The cover, hint and password box then go on
            // top in that order, so the password box stays above the cover.
            Grid grid = new Grid();
            grid.Children.Add(content);
            grid.Children.Add(cover);
            grid.Children.Add(hint);
            grid.Children.Add(password);
            return grid;
        }
    }
}
