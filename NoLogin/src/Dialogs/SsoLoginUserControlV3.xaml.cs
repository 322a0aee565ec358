/*
 * Builds the whole visual tree of a single-sign-on account panel in code, then handles adding a
 * new account from the account list and closing the account drop-down popup. InitializeComponent
 * makes a two-row MainGrid and puts six page grids in one shared cell of
 * BorderPadding_LoginRegistRegion: account list, login, confirm, login success, register and
 * other-register. Because they overlap, Visibility alone decides which page shows. The helpers
 * AddRows, AddColumns and PlaceInGrid place every child by numeric row and column index, so the
 * order of rows and columns in each grid is part of the layout. Opening the popup takes the page
 * container out of MainGrid, and each close path puts it back only if it is absent. The partial
 * class shares state such as NoLoginUtils._Step, SsoAccountDynamicUIList, _IsInSsoDropDownMenuUI
 * and AutoSignup with these handlers.
 */
using CydaVia;
using VelraLio;
using VelraLio.CustomControls.CustomScrollViewer;
using VelraLio.CustomControls.TextField;
using NoLogin.Params;
using NoLogin.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;
using System.Security.Cryptography.X509Certificates;
using Grid = System.Windows.Controls.Grid;
using UserControl = System.Windows.Controls.UserControl;
using System.Runtime.CompilerServices;
using System.Windows.Media.Effects;
using VelraLio.CustomControls.DropDownMenu;
using CSButton = VelraLio.CustomControls.CSButton.CSButton;
using HyperlinkButton = VelraLio.CustomControls.HyperlinkButton.HyperlinkButton;
using PasswordField = VelraLio.CustomControls.PasswordField.PasswordField;

namespace NoLogin.Dialogs
{
    public partial class SsoLoginUserControlV3 : UserControl
    {
        #region 界面布局

        /// <summary>
        /// Root of the control; InitializeComponent assigns it to Content last. It holds the shadow
        /// Border and the page container in row 0, the outer toggle grid in row 1, and the account
        /// popup as a plain child.
        /// </summary>
        private Grid MainGrid;
        /// <summary>
        /// Star height by default, so it takes all height the Auto bottom row leaves; both the
        /// shadow Border and BorderPadding_LoginRegistRegion are placed in it, the Border first so
        /// it renders underneath.
        /// </summary>
        private RowDefinition MainGrid_MainRegion;
        /// <summary>
        /// Auto height, sized only by RegisterRegisterGrid, the one element placed in row 1; if
        /// that grid is collapsed the row shrinks to zero.
        /// </summary>
        private RowDefinition MainGrid_Bottom_Region;
        /// <summary>
        /// The shadow effect is kept as a field while its Border is a local, so after construction
        /// the Border is reachable only through MainGrid.Children.
        /// </summary>
        private DropShadowEffect LoginRegistRegionBG_BorderEffect;
        /// <summary>
        /// Shared container for all six page grids. Each page is added with no row or column, so
        /// all sit in one cell on top of each other. It must exist before the Initialize*Grid
        /// methods run because each adds its page to it. It is removed from MainGrid while the
        /// account popup is open.
        /// </summary>
        private Grid BorderPadding_LoginRegistRegion;

        /// <summary>
        /// Account-list page; SsoListLoading and SsoListGridContent are added to it with no row, so
        /// they overlap and Visibility picks between them.
        /// </summary>
        private Grid SsoListGrid;
        /// <summary>
        /// Added before SsoListGridContent, so when both are visible the content renders above this
        /// layer.
        /// </summary>
        private Grid SsoListLoading;
        private Grid SsoListGridContent;
        private RowDefinition SsoListTitleRow;
        /// <summary>
        /// The only star row of SsoListGridContent, so the scrolling account list absorbs spare
        /// height while the five Auto rows fit their content.
        /// </summary>
        private RowDefinition SsoListScorllRow;
        /// <summary>
        /// InitializeSsoListGrid places nothing in rows 2 to 4, so as Auto rows they add no height
        /// unless content is put in them later.
        /// </summary>
        private RowDefinition SsoListSpace1Row;
        private RowDefinition SsoListToggleSwitchRow;
        private RowDefinition SsoListSpacewRow;
        private RowDefinition SsoListNewAccountRow;
        private TextBlock SsoListTitleTextBlock;
        private CustomScrollViewer SsoListGridScrollViewer;
        /// <summary>
        /// A plain ItemsControl does not scroll on its own; scrolling comes from the
        /// CustomScrollViewer that takes it as Content.
        /// </summary>
        private ItemsControl SsoAccountItemsControl;
        /// <summary>
        /// Sits in row index 5; its click switches the panel to the login page through
        /// AddNewSsoButton_Click.
        /// </summary>
        private CSButton AddNewSsoButton;

        private Grid LoginGrid;
        private RowDefinition LoginTitleRow;
        /// <summary>
        /// Star row of LoginGrid between the Auto title and the Auto bottom-button row, so the
        /// scrolling form gets all remaining height.
        /// </summary>
        private RowDefinition LoginScorllRow;
        private RowDefinition LoginSignupButtonRow;
        private TextBlock LoginTitleTextBlock;
        private CustomScrollViewer LoginGridScorllViewer;
        /// <summary>
        /// First of fifteen Auto rows in the login form. PlaceInGrid addresses them by index 0 to
        /// 14 in the order given to AddRows, not by these names.
        /// </summary>
        private RowDefinition LoginIdRow;
        private RowDefinition LoginPRow;
        /// <summary>
        /// Row index 2, which PlaceInGrid fills with the panel holding VerifyMobileMsg and
        /// VerifyMobileMsgForCNSignUp.
        /// </summary>
        private RowDefinition LoginForgetPasswordRowUpP;
        private RowDefinition RememberMeRow;
        private RowDefinition SNRow;
        private RowDefinition SNAlertRow;
        /// <summary>
        /// Row index 6, holding MobileVerifyOrAccountPwdHyperlinkButton.
        /// </summary>
        private RowDefinition PWDOrVerifyCode;
        /// <summary>
        /// Row index 7, holding the OtpLogin_stp agreement grid.
        /// </summary>
        private RowDefinition LoginForgetPasswordRow;
        /// <summary>
        /// Row index 8 gets no element during construction; like row 14, it adds no height while
        /// empty.
        /// </summary>
        private RowDefinition LoginSpaceRow1;
        private RowDefinition LoginButtonRow;
        private RowDefinition LoginErrorHintRow;
        private RowDefinition RegisterHintRow;
        private RowDefinition ThridPartyLoginHintRow;
        private RowDefinition Login3rdButtonRow;
        private RowDefinition LoginSpaceRow2;
        /// <summary>
        /// Shares the single cell of the id region grid with LoginIdTextBox and OpenDropDownButton,
        /// so their alignment and margins, not rows, keep them apart.
        /// </summary>
        private TextBlock CnOtpPhonePrefixTextBlock;
        private TextField LoginIdTextBox;
        private CSButton OpenDropDownButton;
        /// <summary>
        /// Shares row index 1 of the login form with VerifyCodeRegion; the form shows either the
        /// password field or the code entry by their Visibility.
        /// </summary>
        private PasswordField LoginPTextBox;
        private Grid VerifyCodeRegion;
        private TextField MobileValidateCodeTextBox;
        /// <summary>
        /// Click runs VerifyCodeSendButton_Click; the register page has its own send button and
        /// handler.
        /// </summary>
        private Button VerifyCodeSendButton;
        private TextBlock VerifyMobileMsg;
        private TextBlock VerifyMobileMsgForCNSignUp;
        private CheckBox LoginRemberMeCheckBox;
        private CheckBox RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin;
        private CheckBox LoginAgeLimitAgreeCNCheckBox;
        private HyperlinkButton LoginForgetPasswordHyperlinkButton;
        private CheckBox LoginRegisterSnCheckBox;
        private TextBlock LoginRegisterSnAlert;
        private HyperlinkButton MobileVerifyOrAccountPwdHyperlinkButton;
        private Grid OtpLogin_stp;
        private CheckBox CnOtpLoginCheckBox;
        /// <summary>
        /// Read-only rich text that hosts the two privacy-policy hyperlink buttons as inline UI
        /// elements.
        /// </summary>
        private RichTextBox CnOtpLoginRichTextBox;
        private HyperlinkButton CnOtpPPHyperlinkButton;
        private HyperlinkButton CnOtpCloudPPHyperlinkButton;
        /// <summary>
        /// LoginLoginButton and LoginProgressButton both sit in row index 9, overlapping, so only
        /// one of them should be visible at a time.
        /// </summary>
        private Button LoginLoginButton;
        private Button LoginProgressButton;
        private TextBlock LoginErrorHints;
        private TextBlock SignUpHintTextBlock;
        /// <summary>
        /// Lives inside SignUpHintTextBlock and reuses LoginRegisterButton_Click, so it opens the
        /// same path as the register link at the bottom of the page.
        /// </summary>
        private Hyperlink PPSettingHyperlink;
        private StackPanel ThirdPartyHintBlock;
        private System.Windows.Shapes.Path LeftLine;
        private TextBlock LoginByThirdPartyHintTextBlock;
        private System.Windows.Shapes.Path RightLine;
        private Grid ThirdPartyGrid;
        /// <summary>
        /// Seven star columns; buttons use the even indices 0, 2, 4 and 6, and the odd columns act
        /// as gaps.
        /// </summary>
        private Grid Ww3rdGrid;
        /// <summary>
        /// Named columns are indices 3 to 6, so the Line and Apple buttons and the gaps before them
        /// can be hidden by shrinking these widths without moving the Facebook and Google buttons.
        /// </summary>
        private ColumnDefinition LoginLineGridColumnSpace;
        private ColumnDefinition LoginLineGridColumn;
        private ColumnDefinition LoginAppleIDGridColumnSpace;
        private ColumnDefinition LoginAppleIDGridColumn;
        private CSButton LoginFacebookButton;
        private CSButton LoginGoogleButton;
        private CSButton LoginLineButton;
        private CSButton LoginAppleIDButton;
        /// <summary>
        /// Shares ThirdPartyGrid's single cell with Ww3rdGrid; the two button sets overlap and
        /// Visibility chooses which set shows.
        /// </summary>
        private Grid Cn3rdGrid;
        private CSButton LoginQQButton;
        private CSButton LoginWeiboButton;
        private CSButton LoginWechatButton;
        private Grid LoginRegion_BottomButtons;
        /// <summary>
        /// ToggleRegionButton_Out uses the same ToggleRegionButton_Click handler, so both buttons
        /// have the same effect.
        /// </summary>
        private CSButton ToggleRegionButton;
        private HyperlinkButton LoginRegisterButton;
        private Button LoginCancelButton;

        /// <summary>
        /// Only row index 4, the button panel, is filled during construction; the other four Auto
        /// rows stay at zero height while empty.
        /// </summary>
        private Grid ConfirmGrid;
        private RowDefinition ConfirmTitleRow;
        private RowDefinition ConfirmRegisterHintRow;
        private RowDefinition ConfirmLinkToTaldeNoHintRow;
        private RowDefinition ConfirmDropBoxHintRow;
        private RowDefinition ConfirmButtonRow;
        private Button ConfirmCancelButton;
        private Button ConfirmLoginButton;

        private Grid LoginSuccessGrid;
        private RowDefinition LoginSuccessIconRow;
        private RowDefinition LoginSuccessTitleRow;
        private RowDefinition LoginSuccessRegisterHintRow;
        private RowDefinition LoginSuccessLinkToTaldeNoHintRow;
        private RowDefinition LoginSuccessSSODisabledHintRow;
        private RowDefinition LoginSuccessButtonRow;
        /// <summary>
        /// Sits left of SSODisabledHint in a horizontal panel in row index 4 of the success page.
        /// </summary>
        private TextBlock SSODisabledHintStar;
        private TextBlock SSODisabledHint;
        private Button LoginSuccessOkButton;

        private Grid RegisterGrid;
        private RowDefinition RegisterTitleRow;
        private RowDefinition RegisterGridScroll;
        /// <summary>
        /// Shares row 0 with RegisterTitleTextBlock; its left alignment keeps it at the edge while
        /// the title uses the same cell.
        /// </summary>
        private CSButton RegisterBackButton;
        private TextBlock RegisterTitleTextBlock;
        private CustomScrollViewer RegisterScrollViewer;
        private RowDefinition RegisterIdRow;
        private RowDefinition RegisterPRow;
        private RowDefinition RegisterCPRow;
        private RowDefinition RegisterBirthdateRow;
        private RowDefinition RegisterRegionRow;
        private RowDefinition RegisterOtherRow;
        /// <summary>
        /// Auto width, sized by the required-field star text blocks in column 0; input regions use
        /// the star-width column 1.
        /// </summary>
        private ColumnDefinition RegisterStarColumn;
        private ColumnDefinition RegisterContentColumn;
        private ColumnDefinition RegisterRightColumn;
        private TextBlock RegisterIdStarTextBlock;
        private TextBlock RegisterIdPrefixTextBlock;
        private TextField RegisterIdTextBox;
        private TextBlock RegisterIDError;
        private TextBlock RegisterPStarTextBlock;
        private PasswordField RegisterPTextBox;
        private TextBlock RegisterPError;
        private TextBlock RegisterCPStarTextBlock;
        private PasswordField RegisterCPTextBox;
        private TextBlock RegisterCPError;
        /// <summary>
        /// Placed in row index 2 of the register form, the same row as the confirm-password region,
        /// and spans all three columns.
        /// </summary>
        private Grid VerifyCodeRegion_Register;
        private TextBlock RegisterVerifyCodeStarTextBlock;
        private TextField MobileValidateCodeTextBox_Register;
        private Button VerifyCodeSendButton_Register;
        private TextBlock VerifyMobileMsg_Register;
        /// <summary>
        /// Spans all three form columns in row index 3 and keeps its own star column, so the star
        /// is not aligned by RegisterStarColumn.
        /// </summary>
        private Grid RegisterBirthdayRegion;
        private TextBlock RegisterBirthdayStarTextBlock;
        private TextBlock RegisterBirthdayHeaderTextBlock;
        private DatePicker RegisterBirthdayPicker;
        private TextBlock RegisterBirthdayInvalid;
        /// <summary>
        /// Only element in row index 4, in column 1.
        /// </summary>
        private DropDownMenu RegisterRegionBox;
        private CheckBox RegisterRememberMeCheckBox;
        private CheckBox RegisterRegisterSnCheckBox;
        private TextBlock RegisterRegisterSnAlert;
        private CheckBox RegisterPrivacyPolicyAgreementCheckBox;
        private CheckBox RegisterCloudPrivacyPolicyAgreementCheckBox;
        private CheckBox RegistereDMAgreementCheckBox;
        private CheckBox RegisterCloudeDMAgreementCheckBox;
        private CheckBox RegisterAgeLimitAgreeCNCheckBox;
        private TextBlock AttentTextBlock;
        private TextBlock AttentTextBlock1;
        private TextBlock RegisterOtherError;
        private Button RegisterSignupButton;
        private HyperlinkButton RegisterLoginButton;
        private HyperlinkButton RegisterOtherLoginButton;
        /// <summary>
        /// Reuses LoginCancelButton_Click, so cancelling from registration acts like cancelling
        /// from login.
        /// </summary>
        private Button RegisterCancelButton;

        private Grid OtherRegisterGrid;
        private RowDefinition OtherRegisterTitleRow;
        private RowDefinition OtherRegisterContentRow;
        private RowDefinition OtherRegisterErrorRow;
        private RowDefinition OtherRegisterButtonRow;
        private RowDefinition OtherRegisterBottomSpaceRow;
        private TextBlock OtherRegisterPageTitle;
        /// <summary>
        /// Shares row 1 of OtherRegisterGrid with OtherRegisterCnGrid; the two stacks overlap and
        /// Visibility decides which set of sign-up buttons shows.
        /// </summary>
        private StackPanel OtherRegisterWwGrid;
        private Button OtherRegisterGoogleButton;
        private Grid OtherRegisterGoogleContent;
        private Image OtherRegisterGoogleButton_Img;
        private TextBlock OtherRegisterGoogleButton_Txt;
        private Button OtherRegisterFacebookButton;
        private Grid OtherRegisterFacebookContent;
        private Image OtherRegisterFacebookButton_Img;
        private TextBlock OtherRegisterFacebookButton_Txt;
        private Button OtherRegisterLineButton;
        private Grid OtherRegisterLineContent;
        private Image OtherRegisterLineButton_Img;
        private TextBlock OtherRegisterLineButton_Txt;
        private Button OtherRegisterAppleIDButton;
        private Grid OtherRegisterAppleIDContent;
        private Image OtherRegisterAppleIDButton_Img;
        private TextBlock OtherRegisterAppleIDButton_Txt;
        private Button OtherRegisterEmailButton;
        private Grid OtherRegisterEmailContent;
        private Image OtherRegisterEmailButton_Img;
        private TextBlock OtherRegisterEmailButton_Txt;
        private Button OtherRegisterPhoneButton;
        private Grid OtherRegisterPhoneContent;
        private Image OtherRegisterPhoneButton_Img;
        private TextBlock OtherRegisterPhoneButton_Txt;
        private StackPanel OtherRegisterCnGrid;
        private Button OtherRegisterQQButton;
        /// <summary>
        /// A text block placed before the icon in a horizontal stack, so its width shifts the icon
        /// to the right.
        /// </summary>
        private TextBlock OtherRegisterQQButton_Padding;
        private Image OtherRegisterQQButton_Img;
        private Button OtherRegisterWechatButton;
        private TextBlock OtherRegisterWechatButton_Padding;
        private Image OtherRegisterWechatButton_Img;
        private Button OtherRegisterWeiboButton;
        private TextBlock OtherRegisterWeiboButton_Padding;
        private Image OtherRegisterWeiboButton_Img;
        private TextBlock OtherRegisterError;
        private HyperlinkButton OtherRegisterLoginButton;

        private Grid RegisterRegisterGrid;
        /// <summary>
        /// The only child of RegisterRegisterGrid in MainGrid's bottom row, outside the page
        /// container, so it stays in the tree while the popup has removed the pages.
        /// </summary>
        private CSButton ToggleRegionButton_Out;
        /// <summary>
        /// Popup hosting SsoManagerDropDown. Its Opened and Closed handlers remove and restore
        /// BorderPadding_LoginRegistRegion in MainGrid.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup SsoDropDownPopup;
        /// <summary>
        /// Qualified with global:: so the name resolves from the root namespace and not against a
        /// NoLogin namespace.
        /// </summary>
        private global::SsoManagerUserControl.SsoManagerDropDown SsoManagerDropDown;

        /// <summary>
        /// Creates every element and wires every event handler with no XAML. Order matters:
        /// BorderPadding_LoginRegistRegion is created before the six Initialize*Grid calls because
        /// each adds its page to it. The Border goes into row 0 before the container, so the
        /// container renders above the shadow. The pages are added in the order list, login,
        /// confirm, success, register, other-register, so when several are visible the later ones
        /// render on top. The popup is added to MainGrid last, and Content is set once the tree is
        /// complete.
        /// </summary>
        private void InitializeComponent()
        {
            MainGrid = new Grid();
            MainGrid_MainRegion = new RowDefinition();
            MainGrid_Bottom_Region = new RowDefinition { Height = GridLength.Auto };
            AddRows(MainGrid, MainGrid_MainRegion, MainGrid_Bottom_Region);

            LoginRegistRegionBG_BorderEffect = new DropShadowEffect();
            Border loginRegistRegionBG = new Border { Effect = LoginRegistRegionBG_BorderEffect };
            PlaceInGrid(MainGrid, loginRegistRegionBG, 0);

            BorderPadding_LoginRegistRegion = new Grid();
            PlaceInGrid(MainGrid, BorderPadding_LoginRegistRegion, 0);

            InitializeSsoListGrid();
            InitializeLoginGrid();
            InitializeConfirmGrid();
            InitializeLoginSuccessGrid();
            InitializeRegisterGrid();
            InitializeOtherRegisterGrid();

            RegisterRegisterGrid = new Grid();
            ToggleRegionButton_Out = new CSButton();
            ToggleRegionButton_Out.Click += ToggleRegionButton_Click;
            RegisterRegisterGrid.Children.Add(ToggleRegionButton_Out);
            PlaceInGrid(MainGrid, RegisterRegisterGrid, 1);

            SsoManagerDropDown = new global::SsoManagerUserControl.SsoManagerDropDown();
            SsoDropDownPopup = new System.Windows.Controls.Primitives.Popup { Child = SsoManagerDropDown };
            SsoDropDownPopup.KeyDown += SsoDropDownPopup_KeyDown;
            SsoDropDownPopup.Opened += SsoDropDownPopup_Opened;
            SsoDropDownPopup.Closed += SsoDropDownPopup_Closed;
            MainGrid.Children.Add(SsoDropDownPopup);

            Content = MainGrid;
        }

        /// <summary>
        /// Builds the account-list page: a loading layer and a six-row content grid overlapping in
        /// one cell, holding the title, the scrolling account list and the add-account button.
        /// </summary>
        private void InitializeSsoListGrid()
        {
            SsoListGrid = new Grid();
            // Attached to the shared page container right away, with no row, so it overlaps every
            // other page.
            BorderPadding_LoginRegistRegion.Children.Add(SsoListGrid);

            SsoListLoading = new Grid();
            SsoListGrid.Children.Add(SsoListLoading);

            SsoListGridContent = new Grid();
            SsoListTitleRow = new RowDefinition { Height = GridLength.Auto };
            SsoListScorllRow = new RowDefinition();
            SsoListSpace1Row = new RowDefinition { Height = GridLength.Auto };
            SsoListToggleSwitchRow = new RowDefinition { Height = GridLength.Auto };
            SsoListSpacewRow = new RowDefinition { Height = GridLength.Auto };
            SsoListNewAccountRow = new RowDefinition { Height = GridLength.Auto };
            // Row indices follow this call's order: 0 title, 1 list, 5 add button; rows 2 to 4
            // stay empty here.
            AddRows(SsoListGridContent, SsoListTitleRow, SsoListScorllRow, SsoListSpace1Row, SsoListToggleSwitchRow, SsoListSpacewRow, SsoListNewAccountRow);
            SsoListGrid.Children.Add(SsoListGridContent);

            SsoListTitleTextBlock = new TextBlock();
            PlaceInGrid(SsoListGridContent, SsoListTitleTextBlock, 0);

            SsoAccountItemsControl = new ItemsControl();
            SsoListGridScrollViewer = new CustomScrollViewer { Content = SsoAccountItemsControl };
            // Row index 1 is the only star row, so the list takes all height the title and button
            // leave.
            PlaceInGrid(SsoListGridContent, SsoListGridScrollViewer, 1);

            AddNewSsoButton = new CSButton();
            AddNewSsoButton.Click += AddNewSsoButton_Click;
            // Index 5 is SsoListNewAccountRow, the last row, so the add button sits below the
            // list.
            PlaceInGrid(SsoListGridContent, AddNewSsoButton, 5);
        }

        /// <summary>
        /// Builds the login page. Title, a scrolling fifteen-row form and a three-column
        /// bottom-button bar fill LoginGrid's rows 0 to 2. Within the form, pairs of controls share
        /// a row so Visibility can swap password and code entry, and login and progress buttons.
        /// </summary>
        private void InitializeLoginGrid()
        {
            LoginGrid = new Grid();
            LoginTitleRow = new RowDefinition { Height = GridLength.Auto };
            LoginScorllRow = new RowDefinition();
            LoginSignupButtonRow = new RowDefinition { Height = GridLength.Auto };
            AddRows(LoginGrid, LoginTitleRow, LoginScorllRow, LoginSignupButtonRow);
            // Added to the shared container before its children are placed; WPF lays the tree out
            // only after InitializeComponent finishes, so the order does not affect layout.
            BorderPadding_LoginRegistRegion.Children.Add(LoginGrid);

            LoginTitleTextBlock = new TextBlock();
            PlaceInGrid(LoginGrid, LoginTitleTextBlock, 0);

            Grid loginContent = new Grid();
            LoginIdRow = new RowDefinition { Height = GridLength.Auto };
            LoginPRow = new RowDefinition { Height = GridLength.Auto };
            LoginForgetPasswordRowUpP = new RowDefinition { Height = GridLength.Auto };
            RememberMeRow = new RowDefinition { Height = GridLength.Auto };
            SNRow = new RowDefinition { Height = GridLength.Auto };
            SNAlertRow = new RowDefinition { Height = GridLength.Auto };
            PWDOrVerifyCode = new RowDefinition { Height = GridLength.Auto };
            LoginForgetPasswordRow = new RowDefinition { Height = GridLength.Auto };
            LoginSpaceRow1 = new RowDefinition { Height = GridLength.Auto };
            LoginButtonRow = new RowDefinition { Height = GridLength.Auto };
            LoginErrorHintRow = new RowDefinition { Height = GridLength.Auto };
            RegisterHintRow = new RowDefinition { Height = GridLength.Auto };
            ThridPartyLoginHintRow = new RowDefinition { Height = GridLength.Auto };
            Login3rdButtonRow = new RowDefinition { Height = GridLength.Auto };
            LoginSpaceRow2 = new RowDefinition { Height = GridLength.Auto };
            // Fixes the row indices used below: 0 id, 1 password or code, 2 verify messages, 3
            // remember-me and agreements, 4 SN check box, 5 SN alert, 6 mode switch link, 7 OTP
            // agreement, 8 spacer, 9 login button, 10 error, 11 sign-up hint, 12 third-party
            // caption, 13 third-party buttons, 14 spacer.
            AddRows(loginContent, LoginIdRow, LoginPRow, LoginForgetPasswordRowUpP, RememberMeRow, SNRow, SNAlertRow, PWDOrVerifyCode, LoginForgetPasswordRow,
                LoginSpaceRow1, LoginButtonRow, LoginErrorHintRow, RegisterHintRow, ThridPartyLoginHintRow, Login3rdButtonRow, LoginSpaceRow2);
            // The whole form scrolls as one block inside LoginGrid's star row, so a tall form does
            // not push the bottom buttons off-screen.
            LoginGridScorllViewer = new CustomScrollViewer { Content = loginContent };
            PlaceInGrid(LoginGrid, LoginGridScorllViewer, 1);

            // No rows or columns are defined, so the prefix, the text field and the drop-down
            // button all sit in one cell.
            Grid loginIdRegion = new Grid();
            CnOtpPhonePrefixTextBlock = new TextBlock();
            loginIdRegion.Children.Add(CnOtpPhonePrefixTextBlock);
            LoginIdTextBox = new TextField();
            LoginIdTextBox.KeyDown += LoginIdTextBox_KeyDown;
            LoginIdTextBox.TextChanged += LoginIdTextBox_TextChanged;
            // LayoutUpdated is raised after any layout pass in the visual tree, not only when this
            // field changes, so its handler can run often.
            LoginIdTextBox.LayoutUpdated += LoginIdTextBox_LayoutUpdated;
            loginIdRegion.Children.Add(LoginIdTextBox);
            OpenDropDownButton = new CSButton();
            // Opens the account drop-down, whose popup lifecycle is handled by the
            // SsoDropDownPopup handlers at the end of this class.
            OpenDropDownButton.Click += OpenDropDownButton_Click;
            loginIdRegion.Children.Add(OpenDropDownButton);
            PlaceInGrid(loginContent, loginIdRegion, 0);

            LoginPTextBox = new PasswordField();
            LoginPTextBox.KeyDown += LoginPTextBox_KeyDown;
            LoginPTextBox.PasswordChanged += LoginPTextBox_PasswordChanged;
            PlaceInGrid(loginContent, LoginPTextBox, 1);

            VerifyCodeRegion = new Grid();
            MobileValidateCodeTextBox = new TextField();
            MobileValidateCodeTextBox.KeyDown += MobileValidateCodeTextBox_KeyDown;
            MobileValidateCodeTextBox.TextChanged += MobileValidateCodeTextBox_TextChanged;
            MobileValidateCodeTextBox.LayoutUpdated += MobileValidateCodeTextBox_LayoutUpdated;
            VerifyCodeRegion.Children.Add(MobileValidateCodeTextBox);
            VerifyCodeSendButton = new Button();
            VerifyCodeSendButton.Click += VerifyCodeSendButton_Click;
            VerifyCodeRegion.Children.Add(VerifyCodeSendButton);
            // Same row index 1 as LoginPTextBox; the code-entry region and the password field are
            // alternatives in one slot.
            PlaceInGrid(loginContent, VerifyCodeRegion, 1);

            StackPanel verifyMobileMsgRegion = new StackPanel();
            VerifyMobileMsg = new TextBlock();
            verifyMobileMsgRegion.Children.Add(VerifyMobileMsg);
            VerifyMobileMsgForCNSignUp = new TextBlock();
            verifyMobileMsgRegion.Children.Add(VerifyMobileMsgForCNSignUp);
            // Row index 2 holds both mobile verification messages stacked vertically.
            PlaceInGrid(loginContent, verifyMobileMsgRegion, 2);

            StackPanel rememberMeRegion = new StackPanel();
            LoginRemberMeCheckBox = new CheckBox();
            LoginRemberMeCheckBox.Checked += LoginRemberMeCheckBox_Checked;
            LoginRemberMeCheckBox.Unchecked += LoginRemberMeCheckBox_Unchecked;
            rememberMeRegion.Children.Add(LoginRemberMeCheckBox);
            RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin = new CheckBox();
            RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin.Checked += RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin_Checked;
            RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin.Unchecked += RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin_Unchecked;
            rememberMeRegion.Children.Add(RegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin);
            LoginAgeLimitAgreeCNCheckBox = new CheckBox();
            LoginAgeLimitAgreeCNCheckBox.Checked += LoginAgeLimitAgreeCN_Checked;
            LoginAgeLimitAgreeCNCheckBox.Unchecked += LoginAgeLimitAgreeCN_Unchecked;
            rememberMeRegion.Children.Add(LoginAgeLimitAgreeCNCheckBox);
            // The remember-me and agreement check boxes go in row index 3.
            PlaceInGrid(loginContent, rememberMeRegion, 3);

            LoginForgetPasswordHyperlinkButton = new HyperlinkButton { HorizontalAlignment = HorizontalAlignment.Right };
            LoginForgetPasswordHyperlinkButton.Click += LoginForgetPasswordHyperlinkButton_Click;
            // Also in row index 3; right alignment lays the link over the right side of the
            // check-box stack rather than giving it its own row.
            PlaceInGrid(loginContent, LoginForgetPasswordHyperlinkButton, 3);

            LoginRegisterSnCheckBox = new CheckBox();
            LoginRegisterSnCheckBox.Checked += LoginRegisterSnCheckBox_Checked;
            LoginRegisterSnCheckBox.Unchecked += LoginRegisterSnCheckBox_Unchecked;
            PlaceInGrid(loginContent, LoginRegisterSnCheckBox, 4);

            LoginRegisterSnAlert = new TextBlock();
            PlaceInGrid(loginContent, LoginRegisterSnAlert, 5);

            MobileVerifyOrAccountPwdHyperlinkButton = new HyperlinkButton();
            MobileVerifyOrAccountPwdHyperlinkButton.Click += MobileVerifyOrAccountPwdHyperlinkButton_Click;
            // Row index 6; the link switches between code-based and password login.
            PlaceInGrid(loginContent, MobileVerifyOrAccountPwdHyperlinkButton, 6);

            OtpLogin_stp = new Grid();
            CnOtpLoginCheckBox = new CheckBox();
            CnOtpLoginCheckBox.Checked += CnOtpLoginCheckBox_Checked;
            CnOtpLoginCheckBox.Unchecked += CnOtpLoginCheckBox_Unchecked;
            OtpLogin_stp.Children.Add(CnOtpLoginCheckBox);
            CnOtpPPHyperlinkButton = new HyperlinkButton();
            CnOtpPPHyperlinkButton.Click += CnOtpPPHyperlinkButton_Click;
            CnOtpCloudPPHyperlinkButton = new HyperlinkButton();
            CnOtpCloudPPHyperlinkButton.Click += CnOtpCloudPPHyperlinkButton_Click;
            Paragraph cnOtpParagraph = new Paragraph();
            // InlineUIContainer wraps each HyperlinkButton so a UI element can live inside the
            // flow document's paragraph.
            cnOtpParagraph.Inlines.Add(new InlineUIContainer(CnOtpPPHyperlinkButton));
            cnOtpParagraph.Inlines.Add(new InlineUIContainer(CnOtpCloudPPHyperlinkButton));
            // IsReadOnly stops the user editing the text, and IsDocumentEnabled lets the embedded
            // buttons take clicks inside the RichTextBox.
            CnOtpLoginRichTextBox = new RichTextBox
            {
                IsReadOnly = true,
                IsDocumentEnabled = true,
                Document = new FlowDocument(cnOtpParagraph)
            };
            OtpLogin_stp.Children.Add(CnOtpLoginRichTextBox);
            // Row index 7 holds the check box and the rich text overlapped in one cell of
            // OtpLogin_stp.
            PlaceInGrid(loginContent, OtpLogin_stp, 7);

            LoginLoginButton = new Button();
            LoginLoginButton.Click += LoginLoginButton_Click;
            PlaceInGrid(loginContent, LoginLoginButton, 9);
            LoginProgressButton = new Button();
            // Row index 9 again; the progress button overlaps the login button, and it has no
            // Click handler here.
            PlaceInGrid(loginContent, LoginProgressButton, 9);

            LoginErrorHints = new TextBlock();
            PlaceInGrid(loginContent, LoginErrorHints, 10);

            SignUpHintTextBlock = new TextBlock();
            PPSettingHyperlink = new Hyperlink();
            // The hyperlink inside the sign-up hint reuses LoginRegisterButton_Click instead of
            // having its own handler.
            PPSettingHyperlink.Click += LoginRegisterButton_Click;
            SignUpHintTextBlock.Inlines.Add(PPSettingHyperlink);
            PlaceInGrid(loginContent, SignUpHintTextBlock, 11);

            ThirdPartyHintBlock = new StackPanel { Orientation = Orientation.Horizontal };
            LeftLine = new System.Windows.Shapes.Path();
            ThirdPartyHintBlock.Children.Add(LeftLine);
            LoginByThirdPartyHintTextBlock = new TextBlock();
            ThirdPartyHintBlock.Children.Add(LoginByThirdPartyHintTextBlock);
            RightLine = new System.Windows.Shapes.Path();
            ThirdPartyHintBlock.Children.Add(RightLine);
            // Row index 12: the caption text sits between two Path shapes in a horizontal stack,
            // drawing a line on each side.
            PlaceInGrid(loginContent, ThirdPartyHintBlock, 12);

            ThirdPartyGrid = new Grid();
            // Row index 13 holds both third-party button grids overlapping.
            PlaceInGrid(loginContent, ThirdPartyGrid, 13);

            Ww3rdGrid = new Grid();
            LoginLineGridColumnSpace = new ColumnDefinition();
            LoginLineGridColumn = new ColumnDefinition();
            LoginAppleIDGridColumnSpace = new ColumnDefinition();
            LoginAppleIDGridColumn = new ColumnDefinition();
            // The three unnamed columns come first, so the named ones take indices 3 to 6: 3
            // LoginLineGridColumnSpace, 4 LoginLineGridColumn, 5 LoginAppleIDGridColumnSpace, 6
            // LoginAppleIDGridColumn.
            AddColumns(Ww3rdGrid, new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition(),
                LoginLineGridColumnSpace, LoginLineGridColumn, LoginAppleIDGridColumnSpace, LoginAppleIDGridColumn);
            ThirdPartyGrid.Children.Add(Ww3rdGrid);
            LoginFacebookButton = new CSButton();
            LoginFacebookButton.Click += LoginFacebookButton_Click;
            PlaceInGrid(Ww3rdGrid, LoginFacebookButton, 0, 0);
            LoginGoogleButton = new CSButton();
            LoginGoogleButton.Click += LoginGoogleButton_Click;
            PlaceInGrid(Ww3rdGrid, LoginGoogleButton, 0, 2);
            LoginLineButton = new CSButton();
            LoginLineButton.Click += LoginLineButton_Click;
            // Column 4 is LoginLineGridColumn, so this button follows that column's width.
            PlaceInGrid(Ww3rdGrid, LoginLineButton, 0, 4);
            LoginAppleIDButton = new CSButton();
            LoginAppleIDButton.Click += LoginAppleIDButton_Click;
            // Column 6 is LoginAppleIDGridColumn.
            PlaceInGrid(Ww3rdGrid, LoginAppleIDButton, 0, 6);

            Cn3rdGrid = new Grid();
            // Five equal star columns: buttons at 0, 2 and 4 with gaps at 1 and 3, so each button
            // and each gap gets one fifth of the width.
            AddColumns(Cn3rdGrid, new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition());
            ThirdPartyGrid.Children.Add(Cn3rdGrid);
            LoginQQButton = new CSButton();
            LoginQQButton.Click += LoginQQButton_Click;
            PlaceInGrid(Cn3rdGrid, LoginQQButton, 0, 0);
            LoginWeiboButton = new CSButton();
            LoginWeiboButton.Click += LoginWeiboButton_Click;
            PlaceInGrid(Cn3rdGrid, LoginWeiboButton, 0, 2);
            LoginWechatButton = new CSButton();
            LoginWechatButton.Click += LoginWechatButton_Click;
            PlaceInGrid(Cn3rdGrid, LoginWechatButton, 0, 4);

            LoginRegion_BottomButtons = new Grid();
            // Three equal star columns: region toggle in 0, register link in 1, cancel in 2.
            AddColumns(LoginRegion_BottomButtons, new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition());
            ToggleRegionButton = new CSButton();
            ToggleRegionButton.Click += ToggleRegionButton_Click;
            PlaceInGrid(LoginRegion_BottomButtons, ToggleRegionButton, 0, 0);
            LoginRegisterButton = new HyperlinkButton();
            LoginRegisterButton.Click += LoginRegisterButton_Click;
            PlaceInGrid(LoginRegion_BottomButtons, LoginRegisterButton, 0, 1);
            LoginCancelButton = new Button();
            LoginCancelButton.Click += LoginCancelButton_Click;
            PlaceInGrid(LoginRegion_BottomButtons, LoginCancelButton, 0, 2);
            // Row 2 of LoginGrid, the Auto row below the scrolling form, so these buttons stay
            // visible while the form scrolls.
            PlaceInGrid(LoginGrid, LoginRegion_BottomButtons, 2);
        }

        /// <summary>
        /// Builds the confirm page: five Auto rows, with only the cancel and login button pair
        /// placed during construction.
        /// </summary>
        private void InitializeConfirmGrid()
        {
            ConfirmGrid = new Grid();
            ConfirmTitleRow = new RowDefinition { Height = GridLength.Auto };
            ConfirmRegisterHintRow = new RowDefinition { Height = GridLength.Auto };
            ConfirmLinkToTaldeNoHintRow = new RowDefinition { Height = GridLength.Auto };
            ConfirmDropBoxHintRow = new RowDefinition { Height = GridLength.Auto };
            ConfirmButtonRow = new RowDefinition { Height = GridLength.Auto };
            AddRows(ConfirmGrid, ConfirmTitleRow, ConfirmRegisterHintRow, ConfirmLinkToTaldeNoHintRow, ConfirmDropBoxHintRow, ConfirmButtonRow);
            BorderPadding_LoginRegistRegion.Children.Add(ConfirmGrid);

            StackPanel confirmButtons = new StackPanel { Orientation = Orientation.Horizontal };
            ConfirmCancelButton = new Button();
            ConfirmCancelButton.Click += ConfirmCancelButton_Click;
            confirmButtons.Children.Add(ConfirmCancelButton);
            ConfirmLoginButton = new Button();
            ConfirmLoginButton.Click += ConfirmLoginButton_Click;
            confirmButtons.Children.Add(ConfirmLoginButton);
            // Row index 4, ConfirmButtonRow; the buttons are laid out side by side.
            PlaceInGrid(ConfirmGrid, confirmButtons, 4);
        }

        /// <summary>
        /// Builds the login-success page with six Auto rows, filling only the SSO-disabled hint row
        /// and the OK button row.
        /// </summary>
        private void InitializeLoginSuccessGrid()
        {
            LoginSuccessGrid = new Grid();
            LoginSuccessIconRow = new RowDefinition { Height = GridLength.Auto };
            LoginSuccessTitleRow = new RowDefinition { Height = GridLength.Auto };
            LoginSuccessRegisterHintRow = new RowDefinition { Height = GridLength.Auto };
            LoginSuccessLinkToTaldeNoHintRow = new RowDefinition { Height = GridLength.Auto };
            LoginSuccessSSODisabledHintRow = new RowDefinition { Height = GridLength.Auto };
            LoginSuccessButtonRow = new RowDefinition { Height = GridLength.Auto };
            AddRows(LoginSuccessGrid, LoginSuccessIconRow, LoginSuccessTitleRow, LoginSuccessRegisterHintRow, LoginSuccessLinkToTaldeNoHintRow,
                LoginSuccessSSODisabledHintRow, LoginSuccessButtonRow);
            BorderPadding_LoginRegistRegion.Children.Add(LoginSuccessGrid);

            StackPanel ssoDisabledHintRegion = new StackPanel { Orientation = Orientation.Horizontal };
            SSODisabledHintStar = new TextBlock();
            ssoDisabledHintRegion.Children.Add(SSODisabledHintStar);
            SSODisabledHint = new TextBlock();
            ssoDisabledHintRegion.Children.Add(SSODisabledHint);
            // Row index 4 is LoginSuccessSSODisabledHintRow.
            PlaceInGrid(LoginSuccessGrid, ssoDisabledHintRegion, 4);

            LoginSuccessOkButton = new Button();
            LoginSuccessOkButton.Click += LoginSuccessOkButton_Click;
            // Row index 5 is LoginSuccessButtonRow, the last row.
            PlaceInGrid(LoginSuccessGrid, LoginSuccessOkButton, 5);
        }

        /// <summary>
        /// Builds the registration page: a back button and title in row 0 and a scrolling form in
        /// row 1. The form is a six-row, three-column grid with required-field stars in column 0,
        /// inputs in column 1 and an Auto right column.
        /// </summary>
        private void InitializeRegisterGrid()
        {
            RegisterGrid = new Grid();
            RegisterTitleRow = new RowDefinition { Height = GridLength.Auto };
            RegisterGridScroll = new RowDefinition();
            AddRows(RegisterGrid, RegisterTitleRow, RegisterGridScroll);
            BorderPadding_LoginRegistRegion.Children.Add(RegisterGrid);

            RegisterBackButton = new CSButton { HorizontalAlignment = HorizontalAlignment.Left };
            RegisterBackButton.Click += BackButton_Click;
            PlaceInGrid(RegisterGrid, RegisterBackButton, 0);
            RegisterTitleTextBlock = new TextBlock();
            // Added after the back button in the same cell, so the title renders above the button
            // where they overlap.
            PlaceInGrid(RegisterGrid, RegisterTitleTextBlock, 0);

            Grid registerContent = new Grid();
            RegisterIdRow = new RowDefinition { Height = GridLength.Auto };
            RegisterPRow = new RowDefinition { Height = GridLength.Auto };
            RegisterCPRow = new RowDefinition { Height = GridLength.Auto };
            RegisterBirthdateRow = new RowDefinition { Height = GridLength.Auto };
            RegisterRegionRow = new RowDefinition { Height = GridLength.Auto };
            RegisterOtherRow = new RowDefinition { Height = GridLength.Auto };
            AddRows(registerContent, RegisterIdRow, RegisterPRow, RegisterCPRow, RegisterBirthdateRow, RegisterRegionRow, RegisterOtherRow);
            RegisterStarColumn = new ColumnDefinition { Width = GridLength.Auto };
            RegisterContentColumn = new ColumnDefinition();
            RegisterRightColumn = new ColumnDefinition { Width = GridLength.Auto };
            // Column order fixes the indices used below: 0 stars, 1 inputs, 2 right-hand Auto
            // column.
            AddColumns(registerContent, RegisterStarColumn, RegisterContentColumn, RegisterRightColumn);
            RegisterScrollViewer = new CustomScrollViewer { Content = registerContent };
            PlaceInGrid(RegisterGrid, RegisterScrollViewer, 1);

            RegisterIdStarTextBlock = new TextBlock();
            // Star at row 0, column 0; the id region goes to row 0, column 1.
            PlaceInGrid(registerContent, RegisterIdStarTextBlock, 0, 0);
            StackPanel registerIdRegion = new StackPanel();
            RegisterIdPrefixTextBlock = new TextBlock();
            registerIdRegion.Children.Add(RegisterIdPrefixTextBlock);
            RegisterIdTextBox = new TextField();
            RegisterIdTextBox.TextChanged += RegisterIdTextBox_TextChanged;
            registerIdRegion.Children.Add(RegisterIdTextBox);
            RegisterIDError = new TextBlock();
            registerIdRegion.Children.Add(RegisterIDError);
            // The prefix, id field and id error stack vertically, so the error shows under the
            // field when visible.
            PlaceInGrid(registerContent, registerIdRegion, 0, 1);

            RegisterPStarTextBlock = new TextBlock();
            PlaceInGrid(registerContent, RegisterPStarTextBlock, 1, 0);
            StackPanel registerPRegion = new StackPanel();
            RegisterPTextBox = new PasswordField();
            RegisterPTextBox.PasswordChanged += RegisterPTextBox_PasswordChanged;
            registerPRegion.Children.Add(RegisterPTextBox);
            RegisterPError = new TextBlock();
            registerPRegion.Children.Add(RegisterPError);
            PlaceInGrid(registerContent, registerPRegion, 1, 1);

            RegisterCPStarTextBlock = new TextBlock();
            PlaceInGrid(registerContent, RegisterCPStarTextBlock, 2, 0);
            StackPanel registerCPRegion = new StackPanel();
            RegisterCPTextBox = new PasswordField();
            RegisterCPTextBox.PasswordChanged += RegisterCPTextBox_PasswordChanged;
            registerCPRegion.Children.Add(RegisterCPTextBox);
            RegisterCPError = new TextBlock();
            registerCPRegion.Children.Add(RegisterCPError);
            PlaceInGrid(registerContent, registerCPRegion, 2, 1);

            VerifyCodeRegion_Register = new Grid();
            // Its own three columns mirror the star, input and right layout, because the region
            // spans all form columns instead of using column 1.
            AddColumns(VerifyCodeRegion_Register, new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto });
            // Row 0 holds star, code field and send button; row 1 holds the message under the
            // field in column 1.
            AddRows(VerifyCodeRegion_Register, new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto });
            RegisterVerifyCodeStarTextBlock = new TextBlock();
            PlaceInGrid(VerifyCodeRegion_Register, RegisterVerifyCodeStarTextBlock, 0, 0);
            MobileValidateCodeTextBox_Register = new TextField();
            MobileValidateCodeTextBox_Register.TextChanged += MobileValidateCodeTextBox_Register_TextChanged;
            PlaceInGrid(VerifyCodeRegion_Register, MobileValidateCodeTextBox_Register, 0, 1);
            VerifyCodeSendButton_Register = new Button();
            VerifyCodeSendButton_Register.Click += VerifyCodeSendButton_Register_Click;
            PlaceInGrid(VerifyCodeRegion_Register, VerifyCodeSendButton_Register, 0, 2);
            VerifyMobileMsg_Register = new TextBlock();
            PlaceInGrid(VerifyCodeRegion_Register, VerifyMobileMsg_Register, 1, 1);
            // ColumnSpan is independent of PlaceInGrid's Column 0, so the region starts at column
            // 0 and covers all three columns of registerContent.
            Grid.SetColumnSpan(VerifyCodeRegion_Register, 3);
            // Row index 2 is shared with the confirm-password region, so the two overlap and
            // Visibility decides which shows.
            PlaceInGrid(registerContent, VerifyCodeRegion_Register, 2);

            RegisterBirthdayRegion = new Grid();
            AddColumns(RegisterBirthdayRegion, new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition());
            // Three Auto rows: header in 0, picker in 1, invalid-date message in 2, all in column
            // 1 with the star in column 0.
            AddRows(RegisterBirthdayRegion, new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto });
            RegisterBirthdayStarTextBlock = new TextBlock();
            PlaceInGrid(RegisterBirthdayRegion, RegisterBirthdayStarTextBlock, 0, 0);
            RegisterBirthdayHeaderTextBlock = new TextBlock();
            PlaceInGrid(RegisterBirthdayRegion, RegisterBirthdayHeaderTextBlock, 0, 1);
            RegisterBirthdayPicker = new DatePicker();
            RegisterBirthdayPicker.SelectedDateChanged += RegisterBirthdayPicker_SelectedDateChanged;
            RegisterBirthdayPicker.Loaded += RegisterBirthdayPicker_Loaded;
            // DateValidationError is raised when typed text cannot be parsed as a date, so bad
            // input reaches the handler instead of being dropped silently.
            RegisterBirthdayPicker.DateValidationError += RegisterBirthdayPicker_DateValidationError;
            PlaceInGrid(RegisterBirthdayRegion, RegisterBirthdayPicker, 1, 1);
            RegisterBirthdayInvalid = new TextBlock();
            PlaceInGrid(RegisterBirthdayRegion, RegisterBirthdayInvalid, 2, 1);
            // Spans the three form columns in row index 3, the same way the verify-code region
            // does.
            Grid.SetColumnSpan(RegisterBirthdayRegion, 3);
            PlaceInGrid(registerContent, RegisterBirthdayRegion, 3);

            RegisterRegionBox = new DropDownMenu();
            // Row index 4, column 1, lined up with the other inputs and with no star in column 0.
            PlaceInGrid(registerContent, RegisterRegionBox, 4, 1);

            StackPanel registerOtherRegion = new StackPanel();
            RegisterRememberMeCheckBox = new CheckBox();
            RegisterRememberMeCheckBox.Checked += RegisterRememberMeCheckBox_Checked;
            RegisterRememberMeCheckBox.Unchecked += RegisterRememberMeCheckBox_Unchecked;
            registerOtherRegion.Children.Add(RegisterRememberMeCheckBox);
            RegisterRegisterSnCheckBox = new CheckBox();
            // The SN check box, eDM check boxes and SN alert get no event handlers in this
            // builder.
            registerOtherRegion.Children.Add(RegisterRegisterSnCheckBox);
            RegisterRegisterSnAlert = new TextBlock();
            registerOtherRegion.Children.Add(RegisterRegisterSnAlert);
            RegisterPrivacyPolicyAgreementCheckBox = new CheckBox();
            RegisterPrivacyPolicyAgreementCheckBox.Checked += RegisterPrivacyPolicyAgreementCheckBox_Checked;
            RegisterPrivacyPolicyAgreementCheckBox.Unchecked += RegisterPrivacyPolicyAgreementCheckBox_Unchecked;
            registerOtherRegion.Children.Add(RegisterPrivacyPolicyAgreementCheckBox);
            RegisterCloudPrivacyPolicyAgreementCheckBox = new CheckBox();
            RegisterCloudPrivacyPolicyAgreementCheckBox.Checked += RegisterCloudPrivacyPolicyAgreementCheckBox_Checked;
            RegisterCloudPrivacyPolicyAgreementCheckBox.Unchecked += RegisterCloudPrivacyPolicyAgreementCheckBox_Unchecked;
            registerOtherRegion.Children.Add(RegisterCloudPrivacyPolicyAgreementCheckBox);
            RegistereDMAgreementCheckBox = new CheckBox();
            registerOtherRegion.Children.Add(RegistereDMAgreementCheckBox);
            RegisterCloudeDMAgreementCheckBox = new CheckBox();
            registerOtherRegion.Children.Add(RegisterCloudeDMAgreementCheckBox);
            RegisterAgeLimitAgreeCNCheckBox = new CheckBox();
            RegisterAgeLimitAgreeCNCheckBox.Checked += RegisterAgeLimitAgreeCN_Checked;
            RegisterAgeLimitAgreeCNCheckBox.Unchecked += RegisterAgeLimitAgreeCN_Unchecked;
            registerOtherRegion.Children.Add(RegisterAgeLimitAgreeCNCheckBox);
            AttentTextBlock = new TextBlock();
            registerOtherRegion.Children.Add(AttentTextBlock);
            AttentTextBlock1 = new TextBlock();
            registerOtherRegion.Children.Add(AttentTextBlock1);
            RegisterOtherError = new TextBlock();
            registerOtherRegion.Children.Add(RegisterOtherError);
            RegisterSignupButton = new Button();
            RegisterSignupButton.Click += RegisterSignupButton_Click;
            registerOtherRegion.Children.Add(RegisterSignupButton);
            RegisterLoginButton = new HyperlinkButton();
            RegisterLoginButton.Click += RegisterLoginButton_Click;
            registerOtherRegion.Children.Add(RegisterLoginButton);
            RegisterOtherLoginButton = new HyperlinkButton();
            RegisterOtherLoginButton.Click += RegisterOtherLoginButton_Click;
            registerOtherRegion.Children.Add(RegisterOtherLoginButton);
            RegisterCancelButton = new Button();
            // Shares LoginCancelButton_Click with the login page's cancel button.
            RegisterCancelButton.Click += LoginCancelButton_Click;
            registerOtherRegion.Children.Add(RegisterCancelButton);
            // Everything from remember-me down to cancel stacks vertically in the last row, column
            // 1.
            PlaceInGrid(registerContent, registerOtherRegion, 5, 1);
        }

        /// <summary>
        /// Builds the third-party sign-up page: a title, two overlapping button stacks in row 1, an
        /// error line in row 2 and a login link in row 3. Row 4 is left empty.
        /// </summary>
        private void InitializeOtherRegisterGrid()
        {
            OtherRegisterGrid = new Grid();
            OtherRegisterTitleRow = new RowDefinition { Height = GridLength.Auto };
            OtherRegisterContentRow = new RowDefinition();
            OtherRegisterErrorRow = new RowDefinition { Height = GridLength.Auto };
            OtherRegisterButtonRow = new RowDefinition { Height = GridLength.Auto };
            OtherRegisterBottomSpaceRow = new RowDefinition { Height = GridLength.Auto };
            AddRows(OtherRegisterGrid, OtherRegisterTitleRow, OtherRegisterContentRow, OtherRegisterErrorRow, OtherRegisterButtonRow, OtherRegisterBottomSpaceRow);
            BorderPadding_LoginRegistRegion.Children.Add(OtherRegisterGrid);

            OtherRegisterPageTitle = new TextBlock();
            PlaceInGrid(OtherRegisterGrid, OtherRegisterPageTitle, 0);

            OtherRegisterWwGrid = new StackPanel();
            // LayoutUpdated fires after any layout pass in the tree, so its handler runs far more
            // often than this stack actually changes.
            OtherRegisterWwGrid.LayoutUpdated += OtherRegisterWwGrid_LayoutUpdated;
            PlaceInGrid(OtherRegisterGrid, OtherRegisterWwGrid, 1);

            OtherRegisterGoogleButton_Img = new Image();
            OtherRegisterGoogleButton_Txt = new TextBlock();
            OtherRegisterGoogleContent = new Grid();
            OtherRegisterGoogleContent.Children.Add(OtherRegisterGoogleButton_Img);
            // Image and text share one cell of the button's content grid; their alignment or
            // margins keep them from overlapping.
            OtherRegisterGoogleContent.Children.Add(OtherRegisterGoogleButton_Txt);
            OtherRegisterGoogleButton = new Button { Content = OtherRegisterGoogleContent };
            OtherRegisterGoogleButton.Click += OtherRegisterGoogleButton_Click;
            OtherRegisterWwGrid.Children.Add(OtherRegisterGoogleButton);

            OtherRegisterFacebookButton_Img = new Image();
            OtherRegisterFacebookButton_Txt = new TextBlock();
            OtherRegisterFacebookContent = new Grid();
            OtherRegisterFacebookContent.Children.Add(OtherRegisterFacebookButton_Img);
            OtherRegisterFacebookContent.Children.Add(OtherRegisterFacebookButton_Txt);
            OtherRegisterFacebookButton = new Button { Content = OtherRegisterFacebookContent };
            OtherRegisterFacebookButton.Click += OtherRegisterFacebookButton_Click;
            OtherRegisterWwGrid.Children.Add(OtherRegisterFacebookButton);

            OtherRegisterLineButton_Img = new Image();
            OtherRegisterLineButton_Txt = new TextBlock();
            OtherRegisterLineContent = new Grid();
            OtherRegisterLineContent.Children.Add(OtherRegisterLineButton_Img);
            OtherRegisterLineContent.Children.Add(OtherRegisterLineButton_Txt);
            OtherRegisterLineButton = new Button { Content = OtherRegisterLineContent };
            OtherRegisterLineButton.Click += OtherRegisterLineButton_Click;
            OtherRegisterWwGrid.Children.Add(OtherRegisterLineButton);

            OtherRegisterAppleIDButton_Img = new Image();
            OtherRegisterAppleIDButton_Txt = new TextBlock();
            OtherRegisterAppleIDContent = new Grid();
            OtherRegisterAppleIDContent.Children.Add(OtherRegisterAppleIDButton_Img);
            OtherRegisterAppleIDContent.Children.Add(OtherRegisterAppleIDButton_Txt);
            OtherRegisterAppleIDButton = new Button { Content = OtherRegisterAppleIDContent };
            OtherRegisterAppleIDButton.Click += OtherRegisterAppleIDButton_Click;
            OtherRegisterWwGrid.Children.Add(OtherRegisterAppleIDButton);

            OtherRegisterEmailButton_Img = new Image();
            OtherRegisterEmailButton_Txt = new TextBlock();
            OtherRegisterEmailContent = new Grid();
            OtherRegisterEmailContent.Children.Add(OtherRegisterEmailButton_Img);
            OtherRegisterEmailContent.Children.Add(OtherRegisterEmailButton_Txt);
            OtherRegisterEmailButton = new Button { Content = OtherRegisterEmailContent };
            OtherRegisterEmailButton.Click += OtherRegisterEmailButton_Click;
            OtherRegisterWwGrid.Children.Add(OtherRegisterEmailButton);

            OtherRegisterPhoneButton_Img = new Image();
            OtherRegisterPhoneButton_Txt = new TextBlock();
            OtherRegisterPhoneContent = new Grid();
            OtherRegisterPhoneContent.Children.Add(OtherRegisterPhoneButton_Img);
            OtherRegisterPhoneContent.Children.Add(OtherRegisterPhoneButton_Txt);
            OtherRegisterPhoneButton = new Button { Content = OtherRegisterPhoneContent };
            OtherRegisterPhoneButton.Click += OtherRegisterPhoneButton_Click;
            OtherRegisterWwGrid.Children.Add(OtherRegisterPhoneButton);

            OtherRegisterCnGrid = new StackPanel();
            // Same row 1 as OtherRegisterWwGrid and added after it, so when both are visible this
            // stack renders on top.
            PlaceInGrid(OtherRegisterGrid, OtherRegisterCnGrid, 1);

            OtherRegisterQQButton_Padding = new TextBlock();
            OtherRegisterQQButton_Img = new Image();
            StackPanel otherRegisterQQContent = new StackPanel { Orientation = Orientation.Horizontal };
            // The padding text block comes before the icon in a horizontal stack, pushing the icon
            // right by its width.
            otherRegisterQQContent.Children.Add(OtherRegisterQQButton_Padding);
            otherRegisterQQContent.Children.Add(OtherRegisterQQButton_Img);
            OtherRegisterQQButton = new Button { Content = otherRegisterQQContent };
            OtherRegisterQQButton.Click += OtherRegisterQQButton_Click;
            OtherRegisterCnGrid.Children.Add(OtherRegisterQQButton);

            OtherRegisterWechatButton_Padding = new TextBlock();
            OtherRegisterWechatButton_Img = new Image();
            StackPanel otherRegisterWechatContent = new StackPanel { Orientation = Orientation.Horizontal };
            otherRegisterWechatContent.Children.Add(OtherRegisterWechatButton_Padding);
            otherRegisterWechatContent.Children.Add(OtherRegisterWechatButton_Img);
            OtherRegisterWechatButton = new Button { Content = otherRegisterWechatContent };
            OtherRegisterWechatButton.Click += OtherRegisterWechatButton_Click;
            OtherRegisterCnGrid.Children.Add(OtherRegisterWechatButton);

            OtherRegisterWeiboButton_Padding = new TextBlock();
            OtherRegisterWeiboButton_Img = new Image();
            StackPanel otherRegisterWeiboContent = new StackPanel { Orientation = Orientation.Horizontal };
            otherRegisterWeiboContent.Children.Add(OtherRegisterWeiboButton_Padding);
            otherRegisterWeiboContent.Children.Add(OtherRegisterWeiboButton_Img);
            OtherRegisterWeiboButton = new Button { Content = otherRegisterWeiboContent };
            OtherRegisterWeiboButton.Click += OtherRegisterWeiboButton_Click;
            OtherRegisterCnGrid.Children.Add(OtherRegisterWeiboButton);

            OtherRegisterError = new TextBlock();
            // Row index 2, OtherRegisterErrorRow.
            PlaceInGrid(OtherRegisterGrid, OtherRegisterError, 2);

            OtherRegisterLoginButton = new HyperlinkButton();
            OtherRegisterLoginButton.Click += OtherRegisterLoginButton_Click;
            // Row index 3, OtherRegisterButtonRow; row 4 stays empty as bottom space.
            PlaceInGrid(OtherRegisterGrid, OtherRegisterLoginButton, 3);
        }

        /// <summary>
        /// Appends rows in argument order, so the first argument becomes index 0, and so on, and
        /// every later PlaceInGrid row index depends on this order. An empty params array adds
        /// nothing.
        /// </summary>
        private static void AddRows(Grid grid, params RowDefinition[] rows)
        {
            foreach (RowDefinition row in rows)
            {
                grid.RowDefinitions.Add(row);
            }
        }

        /// <summary>
        /// Appends columns in argument order; for example, in Ww3rdGrid the fourth argument becomes
        /// index 3. An empty array adds nothing.
        /// </summary>
        private static void AddColumns(Grid grid, params ColumnDefinition[] columns)
        {
            foreach (ColumnDefinition column in columns)
            {
                grid.ColumnDefinitions.Add(column);
            }
        }

        /// <summary>
        /// Sets the Grid.Row and Grid.Column attached properties and then adds the element. Column
        /// defaults to 0, so single-column grids pass only a row. A row or column index beyond the
        /// defined count makes WPF Grid use the last row or column, and with no definitions every
        /// index maps to the single implicit cell.
        /// </summary>
        private static void PlaceInGrid(Grid grid, UIElement element, int row, int column = 0)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        #endregion

        #region 加号按钮点击跳转到登录

        /// <summary>
        /// Moves from the account list to a fresh login page. It sets the flow stage to Login,
        /// reloads the account UI list from SsoCacheDatas, and marks the drop-down mode off. It
        /// then resets and shows the login grid with the error hint prefilled but hidden.
        /// </summary>
        private void AddNewSsoButton_Click(object sender, RoutedEventArgs e)
        {
            // Shared stage value that other parts of the partial class can read to tell which step
            // the panel is in.
            NoLoginUtils._Step = SsoStage.Login;
            // Replaces the list with a freshly built one from the cache instead of reusing what
            // was shown before.
            SsoAccountDynamicUIList = SsoCacheDatas.GetAllSsoUI();
            _IsInSsoDropDownMenuUI = false;
            // The visibility assignments below run after this call, so for the elements they touch
            // they set the final state, unless one of the later calls changes it again.
            LoginAndRegisterAllContentHide();
            
            Visibility = Visibility.Visible;
            AttentTextBlock.Visibility = Visibility.Collapsed;
            AttentTextBlock1.Visibility = Visibility.Collapsed;

            LoginTitleTextBlock.Text = NoLoginResourcesWrapper.GetString("SignIn");
            // Text is set before the block is collapsed, so it is already in place when a later
            // step makes the hint visible.
            LoginErrorHints.Text = GetNoSideSpacesStr(NoLoginResourcesWrapper.GetString("NoLoginErrorOTP1Code"));
            LoginErrorHints.Visibility = Visibility.Collapsed;
            SignUpHintTextBlock.Visibility = Visibility.Collapsed;
            // Of the five page grids touched here, only LoginGrid ends up visible.
            ConfirmGrid.Visibility = Visibility.Collapsed;
            LoginGrid.Visibility = Visibility.Visible;
            LoginSuccessGrid.Visibility = Visibility.Collapsed;
            OtherRegisterGrid.Visibility = Visibility.Collapsed;
            RegisterGrid.Visibility = Visibility.Collapsed;
            HideWhileWaitForDisplay();
            // Any exception from WithOrWithoutThirdUser is swallowed, so the steps after it still
            // run even when the third-party setup fails.
            try
            {
                WithOrWithoutThirdUser();
            }
            catch { }
            // Cleared on every entry to the login page, so an automatic sign-up from an earlier
            // pass does not carry over.
            AutoSignup = false;
            ShowRegisterPrivacyPolicyAgreementCheckBox_CNVerifyCodeLogin();
            ResetLoginLabel();
            HideLoginVerifyCodeRegion();
        }
        #endregion

        #region 下拉菜单的关闭

        /// <summary>
        /// Runs on every popup close, including closes not started by the Escape key, so the page
        /// container is always restored.
        /// </summary>
        private void SsoDropDownPopup_Closed(object sender, EventArgs e)
        {
            CustomSsoManagerDropDownPopUpCloseHandler(sender, e);
        }

        /// <summary>
        /// The page container is removed while the popup shows. Its Grid.Row attached value stays
        /// on the element, so re-adding it later puts it back in row 0.
        /// </summary>
        private void SsoDropDownPopup_Opened(object sender, EventArgs e)
        {
            MainGrid.Children.Remove(BorderPadding_LoginRegistRegion);
        }

        private void SsoDropDownPopup_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled; other keys pass through unchanged.
            if (e.Key == Key.Escape)
            {
                // Setting IsOpen to false also raises Closed, whose handler calls the same restore
                // method, so the Contains guard turns the second call into a no-op.
                SsoDropDownPopup.IsOpen = false;
                CustomSsoManagerDropDownPopUpCloseHandler(sender, e);
            }
        }

        /// <summary>
        /// Shared by the Closed event and the Escape path. It re-adds the page container to
        /// MainGrid only when it is absent, because adding an element that already has a parent
        /// throws in WPF.
        /// </summary>
        private void CustomSsoManagerDropDownPopUpCloseHandler(object sender, EventArgs e)
        {
            if (!MainGrid.Children.Contains(BorderPadding_LoginRegistRegion))
            {
                // Add appends to the end of Children instead of the original position; the
                // container is still after the shadow Border, so it keeps rendering above it.
                MainGrid.Children.Add(BorderPadding_LoginRegistRegion);
            }
        }

        #endregion
    }
}
