/*
 * Drives the menu scene's screens from a plain class that finds scene objects by hierarchy path
 * and switches DoozyUI elements of the "Fenlevel UI" category by name. Init must run first: it
 * calls InitPanels to fill the panel references, then picks the starting screen from the session,
 * first-launch and device-limit flags in Persistent's game data. The QR mission flow goes through
 * ShowQRFlowPopup, which hides the other pop-ups, shows one and records it so
 * CloseCurrentQRFlowPopup can hide it later. startDownloading and BlockPopUpDownloadingMission
 * disable menu and download buttons, and finishDownloading, ActivatePopUpDownloadMission and the
 * KnownMissionReady case enable them again.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DoozyUI;


public class UIManagerFenlevel
{
    /// <summary>
    /// Selects which QR flow pop-up ShowQRFlowPopup brings up; each value hides the other two
    /// before showing its own.
    /// </summary>
    public enum QRFlowPopups {
        UnknownMissionNotAvailable,
        DownLoadUnknownMission,
        KnownMissionReady
    }

    public GameObject loginPanel;
    public GameObject languagePanel;
    public GameObject settingsPanel;
    public GameObject changeChildrenNamePanel;
    public Image menuLanguageBtn;
    public GameObject notVerifiedMessage;
    public GameObject loading_menu;
    public GameObject mainMenuPanel;
    public GameObject loadingImgToGame;
    public GameObject childName;
    public GameObject deleteMissionMessage;
    /// <summary>
    /// Not assigned in this class; ShowPopUpMessage and HidePopUpMessage use it directly, so it has
    /// to be set before they run.
    /// </summary>
    public GameObject popUpPremiumMission;
    public GameObject limitDevicesPanel;
    /// <summary>
    /// Also never assigned here, so ShowCameraPermissionErrorPanel needs it set beforehand.
    /// </summary>
    public GameObject errorCameraPermissionPanel;
    /// <summary>
    /// Filled by InitPanels from the QR flow root and reused by ShowQRFlowPopup without searching
    /// again.
    /// </summary>
    private GameObject unknownMissionNotAvailable;
    private GameObject knownMissionReady;
    /// <summary>
    /// Last pop-up shown by ShowQRFlowPopup; null until the first call, so CloseCurrentQRFlowPopup
    /// does nothing before then.
    /// </summary>
    private GameObject currentFlowRPopup;
    private GameObject QRpopupDescription;
    private GameObject missionQRFlowFather;

    public GameObject generalPopUp;

    public ResetPasswordUI resetPasswordUI;
    public ChangeChildName childNameUI;

    /// <summary>
    /// The login e-mail and password fields, built by Init; null until then, so clearAllInputFields
    /// called before Init throws.
    /// </summary>
    private List<InputField> fields;
    /// <summary>
    /// Set by startDownloading and read by finishDownloading, so the second needs the first to have
    /// run.
    /// </summary>
    private GameObject settingsBtn;
    
    /// <summary>
    /// Does no setup; Init fills the scene references that every other member relies on.
    /// </summary>
    public UIManagerFenlevel() {      
    }

    /// <summary>
    /// Every GameObject.Find path must match the scene hierarchy exactly; a renamed object makes
    /// Find return null and the following .gameObject throws. The screens that start hidden are
    /// reached through their parent's Transform.Find, which finds inactive children too.
    /// </summary>
    private void InitPanels() {
        setupButtons();
        
        missionQRFlowFather = GameObject.Find("MasterCanvas").transform.Find("UIE - MissionQRFlow").gameObject;
        unknownMissionNotAvailable = missionQRFlowFather.transform.Find("UIE - UnknownMissionNotAvailable").gameObject;
        QRpopupDescription = unknownMissionNotAvailable.transform.Find("Panel/Description").gameObject;
        knownMissionReady = missionQRFlowFather.transform.Find("UIE - MissionDownloadedPopUp").gameObject;

        settingsPanel = GameObject.Find("MasterCanvas/UIE - MainMenu/UIE - Settings bar").gameObject;
        // SettingsUI is initialised here, before Init calls its AdaptSettingsPanel.
        settingsPanel.GetComponent<SettingsUI>().init();

        loading_menu = GameObject.Find("MasterCanvas/loading_menu").gameObject;
        loginPanel = GameObject.Find("MasterCanvas").transform.Find("UIE - LoginFlow").gameObject;
        childName = GameObject.Find("MasterCanvas").transform.Find("UIE - UserNamePanel/Panel/chieldNameField").gameObject;
        

        // The offline banner is matched to the current connection flag; ShowQRFlowPopup and Init
        // may hide it again afterwards.
        if(Persistent.connected){
            UIManager.HideUiElement("NoWiFiMenu", "Fenlevel UI", true);
        }else{
            UIManager.ShowUiElement("NoWiFiMenu", "Fenlevel UI", true);
        }
    }

    /// <summary>
    /// The pop-ups are the scene's own and shown again by later scans, so the current one is
    /// hidden, not destroyed.
    /// </summary>
    public void CloseCurrentQRFlowPopup(){
        if (currentFlowRPopup != null){
            currentFlowRPopup.SetActive(false);
        }
    }

    public void ShowQRFlowPopup(QRFlowPopups popup, string message = null){
        DoozyUI.UIManager.HideUiElement("NoWiFiMenu", "Fenlevel UI", true);
        DoozyUI.UIManager.ShowUiElement("MissionQRFlow", "Fenlevel UI", true);
        DoozyUI.UIManager.ShowUiElement("Background", "Fenlevel UI", true);

        switch (popup){
            // ActivatePopUpDownloadMission resets this pop-up's buttons and progress bar and hides
            // its siblings; no field holds the pop-up, so it is looked up by path here.
            case QRFlowPopups.DownLoadUnknownMission:
                ActivatePopUpDownloadMission();
                currentFlowRPopup = missionQRFlowFather.transform.Find("UIE - MissionToDownload").gameObject;
                break;
            
            case QRFlowPopups.KnownMissionReady:
                // Re-enables the back button that BlockPopUpDownloadingMission disables during a
                // download.
                missionQRFlowFather.transform.Find("UIB - BackFenlevelQR").GetComponent<Button>().interactable = true;
                DoozyUI.UIManager.HideUiElement("UnknownMissionNotAvailable", "Fenlevel UI", true);
                DoozyUI.UIManager.HideUiElement("MissionToDownload", "Fenlevel UI", true);
                DoozyUI.UIManager.HideUiElement("BackgroundQR", "Fenlevel UI", true);
                DoozyUI.UIManager.ShowUiElement("MissionDownloadedPopUp", "Fenlevel UI", false);
                knownMissionReady.GetComponent<MissionLoader>().LoadMissionData();
                currentFlowRPopup = knownMissionReady;
                break;

            case QRFlowPopups.UnknownMissionNotAvailable:
                // A null message keeps whatever text the description already shows, which may be
                // left from an earlier call.
                if (message != null){
                    QRpopupDescription.GetComponent<Text>().text = message;
                }
                DoozyUI.UIManager.HideUiElement("BackgroundQR", "Fenlevel UI", true);
                DoozyUI.UIManager.HideUiElement("MissionToDownload", "Fenlevel UI", true);
                DoozyUI.UIManager.HideUiElement("MissionDownloadedPopUp", "Fenlevel UI", true);

                DoozyUI.UIManager.ShowUiElement("UnknownMissionNotAvailable", "Fenlevel UI", false);
                currentFlowRPopup = unknownMissionNotAvailable;
                break;
        }
    }

    public void Init()
    {
        // Order matters: InitPanels sets settingsPanel and loginPanel, which the next line and the
        // field list below dereference.
        InitPanels();
        ControlSettingsPanel().AdaptSettingsPanel();
        resetPasswordUI = GameObject.Find("MasterCanvas").transform.Find("UIE - ResetPassword").GetComponent<ResetPasswordUI>();
        childNameUI = GameObject.Find("MasterCanvas").transform.Find("UIE - UserNamePanel").GetComponent<ChangeChildName>();
        childNameUI.updateField();

        // Rebuilt on every Init, so a second call replaces the two fields rather than appending
        // duplicates.
        fields = new List<InputField>();
        fields.Add(loginPanel.transform.Find("content/emailField").GetComponent<InputField>());
        fields.Add(loginPanel.transform.Find("content/passwordField").GetComponent<InputField>());
		
		
		// Starting screen: no session with a first launch or no saved e-mail shows SecurityCode
		// and hides MainMenu; no session otherwise changes nothing here; with a session,
		// LimitDevicesReached shows when the device limit is hit, else MainMenu.
		if(!Persistent.Instance.gameData.session){
			
			if(Persistent.Instance.gameData.firstTimeOpened || !Persistent.Instance.gameData.userMailSaved){

                DoozyUI.UIManager.ShowUiElement("SecurityCode", "Fenlevel UI", false);
                DoozyUI.UIManager.HideUiElement("MainMenu", "Fenlevel UI", false);
				
			}
        }
		else
		{
            if (Persistent.Instance.gameData.userData.limitDevicesReached)
            {
                Debug.Log("LIMIT DEVICES  REACHED!");

                DoozyUI.UIManager.HideUiElement("MainMenu", "Fenlevel UI", false);

                DoozyUI.UIManager.HideUiElement("NoWiFiMenu", "Fenlevel UI", true);
                DoozyUI.UIManager.ShowUiElement("LimitDevicesReached", "Fenlevel UI", true);
            }
            else
            {
                DoozyUI.UIManager.HideUiElement("LimitDevicesReached", "Fenlevel UI", true);
                DoozyUI.UIManager.HideUiElement("NoWiFiMenu", "Fenlevel UI", true);
                DoozyUI.UIManager.ShowUiElement("MainMenu", "Fenlevel UI", false);
            }
		}
        // Hides the loading overlay held by Persistent's UIMenuManager if it is still showing; the
        // same check follows login errors and the premium pop-up.
        if(Persistent.Instance.UIMenuManager.loading_menu.activeSelf)
        {
            Persistent.Instance.UIMenuManager.loading_menu.SetActive(false);
        }    
    }

    public void ShowCameraPermissionErrorPanel()
    {
        errorCameraPermissionPanel.SetActive(true);
    }

    public void ShowLoadingGameImage(){

        UIManager.ShowUiElement("Loading", "Fenlevel UI", true);
    }

    public void HideLoadingGameImage()
    {

        UIManager.HideUiElement("Loading", "Fenlevel UI", true);

    }

    public void loggedUserMenu() {

        DoozyUI.UIManager.ShowUiElement("MainMenu", "Fenlevel UI", false);
		DoozyUI.UIManager.HideUiElement("LoginFlow", "Fenlevel UI", false);
		DoozyUI.UIManager.HideUiElement("Login", "Fenlevel UI", false);

        // GameObject.Find skips inactive objects, so the log in button must be active here or
        // .gameObject throws; the log out button is reached through settingsPanel's Transform,
        // which finds it even while hidden.
        GameObject loginButton = GameObject.Find("MasterCanvas/UIE - MainMenu/UIE - Settings bar/UIB - log in").gameObject;
        loginButton.SetActive(false);

        GameObject logOutButton = settingsPanel.transform.Find("UIB - log out").gameObject;
        logOutButton.SetActive(true);
    }

    public void logOutUser(bool serverOK) {
        // The session and SettingsUI.serverOK are updated before AdaptSettingsPanel runs; loading
        // the Loading scene afterwards unloads this scene's objects.
        Persistent.Instance.gameData.UpdateSession(false);
        settingsPanel.GetComponent<SettingsUI>().serverOK = serverOK;
        ControlSettingsPanel().AdaptSettingsPanel();
        loading_menu.SetActive(false);

        SceneManager.LoadScene("Loading");
    }

    public void showLoginErrorPanel(string message){
        loginPanel.GetComponent<LoginUI>().DisplayErrorMessage(message);

        if(Persistent.Instance.UIMenuManager.loading_menu.activeSelf)
        {
            Persistent.Instance.UIMenuManager.loading_menu.SetActive(false);
        }
    }

    public LoginUI ControlLoginPanel(){
        return this.loginPanel.GetComponent<LoginUI>();
    }

    public void clearAllInputFields()
    {
        // Empties only the two login fields gathered in Init; other inputs keep their text.
        foreach(InputField field in fields)
        {
            field.text = string.Empty;
        }
    }

    public void startDownloading()
    {
        // Looked up again on each call, so Panel_RITA must be active for GameObject.Find to reach
        // it.
        menuLanguageBtn = GameObject.Find("MasterCanvas/UIE - MainMenu/Panel_RITA/LanguageButton").GetComponent<Image>();
        menuLanguageBtn.GetComponent<Button>().interactable = false;

        // Stored in the field so finishDownloading can re-enable the same buttons.
        settingsBtn = GameObject.Find("MasterCanvas/UIE - MainMenu/Panel_RITA/SettingsButtons").gameObject;
        GameObject settingsBtnPressed = settingsBtn.transform.Find("pressed").gameObject;
        GameObject settingsBtnNotPressed = settingsBtn.transform.Find("notPressed").gameObject;

        settingsBtnNotPressed.GetComponent<Button>().interactable = false;
        settingsBtnPressed.SetActive(false);
    }

    public void finishDownloading()
    {
        menuLanguageBtn = GameObject.Find("MasterCanvas/UIE - MainMenu/Panel_RITA/LanguageButton").GetComponent<Image>();
        menuLanguageBtn.GetComponent<Button>().interactable = true;

        // Uses child order instead of names: index 0 must be the pressed image and index 1 the
        // notPressed button that startDownloading found by name.
        GameObject settingsBtnPressed = settingsBtn.transform.GetChild(0).gameObject;
        GameObject settingsBtnNotPressed = settingsBtn.transform.GetChild(1).gameObject;

        settingsBtnNotPressed.GetComponent<Button>().interactable = true;
        settingsBtnPressed.SetActive(true);
    }

    public void setupButtons()
    {

        // Both buttons are found with GameObject.Find, which ignores inactive objects, so both
        // must be active when this runs; afterwards one of them is hidden.
        GameObject loginButton = GameObject.Find("MasterCanvas/UIE - MainMenu/UIE - Settings bar/UIB - log in").gameObject;

        GameObject logOutButton = GameObject.Find("MasterCanvas/UIE - MainMenu/UIE - Settings bar/UIB - log out").gameObject;

        if (Persistent.Instance.gameData.session)
        {
            loginButton.SetActive(false);
            logOutButton.SetActive(true);
        }
        else
        {
            loginButton.SetActive(true);
            logOutButton.SetActive(false);
        }

    }

    public void UpdateDefaultChildNameBtn(string defaultName) {
        // Writes the name into the field's second child, which must carry a Text component.
        childName.transform.GetChild(1).GetComponent<Text>().text = defaultName;
    }

    public SettingsUI ControlSettingsPanel(){
        return settingsPanel.GetComponent<SettingsUI>();
    }

    public void ShowPopUpMessage()
    {
        popUpPremiumMission.SetActive(true);

        if (Persistent.Instance.UIMenuManager.loading_menu.activeSelf)
        {
            Persistent.Instance.UIMenuManager.loading_menu.SetActive(false);
        }
    }

    public void HidePopUpMessage()
    {
        popUpPremiumMission.SetActive(false);

        if (Persistent.Instance.UIMenuManager.loading_menu.activeSelf)
        {
            Persistent.Instance.UIMenuManager.loading_menu.SetActive(false);
        }
    }

    public bool CheckIsEmail(string email)
    {
        bool val = Regex.IsMatch(email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
        return val;
    }

    public void BlockPopUpDownloadingMission(){
        // This path lookup needs the MissionToDownload panel to be active.
        GameObject DownloadBar = GameObject.Find("MasterCanvas/UIE - MissionQRFlow/UIE - MissionToDownload/Panel").gameObject;
        
        // ActivatePopUpDownloadMission re-enables all three buttons disabled here, while the
        // KnownMissionReady case re-enables only the back button.
        DownloadBar.transform.Find("UIB - download").GetComponent<Button>().interactable = false;
        DownloadBar.transform.Find("UIB - download (1)").GetComponent<Button>().interactable = false;
        missionQRFlowFather.transform.Find("UIB - BackFenlevelQR").GetComponent<Button>().interactable = false;
    }

    public void ActivatePopUpDownloadMission(){
        // Found through missionQRFlowFather's Transform, so this works even while the pop-up is
        // inactive.
        GameObject DownloadBar = missionQRFlowFather.transform.Find("UIE - MissionToDownload/Panel").gameObject;
        
        missionQRFlowFather.transform.Find("UIB - BackFenlevelQR").GetComponent<Button>().interactable = true;
        DownloadBar.transform.Find("UIB - download").GetComponent<Button>().interactable = true;
        DownloadBar.transform.Find("UIB - download (1)").GetComponent<Button>().interactable = true;
        // The bar's fill and the static MenuMissionController.amountDownloaded are both zeroed
        // here, so they start from the same value.
        DownloadBar.transform.Find("DownloadBar/progressBar").GetComponent<Image>().fillAmount = 0;
        MenuMissionController.amountDownloaded = 0;

        DoozyUI.UIManager.HideUiElement("BackgroundQR", "Fenlevel UI", true);
        DoozyUI.UIManager.HideUiElement("MissionDownloadedPopUp", "Fenlevel UI", true);
        DoozyUI.UIManager.HideUiElement("UnknownMissionNotAvailable", "Fenlevel UI", true);
        DoozyUI.UIManager.ShowUiElement("MissionToDownload", "Fenlevel UI", false);
    }

    /*
        Shows the no-internet message when users don't have an internet connection
     */
    public void ShowNoWiFiPopup()
    {
        // NoWiFiMenu is hidden too, so of these screens only the no-internet message stays
        // visible.
        DoozyUI.UIManager.HideUiElement("MainMenu", "Fenlevel UI", true);
        DoozyUI.UIManager.HideUiElement("NoWiFiMenu", "Fenlevel UI", true);
        DoozyUI.UIManager.HideUiElement("SecurityCode", "Fenlevel UI", true);
        DoozyUI.UIManager.HideUiElement("LoginFlow", "Fenlevel UI", true);        
        DoozyUI.UIManager.HideUiElement("ResetPassword", "Fenlevel UI", true);
        DoozyUI.UIManager.ShowUiElement("NoInternetMessage", "Fenlevel UI", false);
    }



}
