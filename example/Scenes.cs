// The game's two scenes as the engine loads them: Title, then Loading with Main. Only what the code indexes
// or must share is built here; every other serialized reference is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("Title", 0, BuildTitle);
        SceneManager.RegisterScene("Loading", 1, BuildLoading);
    }

    private static void BuildTitle()
    {
        new GameObject("Title").AddComponent<Title>();
    }

    private static void BuildLoading()
    {
        Main main = new GameObject("Main").AddComponent<Main>();

        // The loading overlay covers the screen with its image and text.
        main.loadingOverlay = Child("loadingOverlay", main.gameObject);
        main.loadingOverlayImage = main.loadingOverlay.AddComponent<Image>();
        main.loadingOverlayText = Label("loadingOverlayText", main.loadingOverlay);

        // Prefabs are assets, not live scene objects: they wait under an inactive holder.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        main.jobPanelViewPrefab = JobPanel("JobPanel", prefabs);
        main.jobPanelPrestigeViewPrefab = JobPanel("JobPanelPrestige", prefabs);

        // The pages that the nav menu switches are the ones that Main lays out.
        NavMenuView navMenu = Child("navMenu", main.gameObject).AddComponent<NavMenuView>();
        main.navMenu = navMenu;
        navMenu.main = main;
        navMenu.productionPage = main.productionPage = Child("productionPage", main.gameObject);
        navMenu.researchPage = main.researchPage = Child("researchPage", main.gameObject);
        main.logView = Child("logPage", main.gameObject).AddComponent<LogView>();
        navMenu.logPage = main.logView.gameObject;
        navMenu.combatPage = Child("combatPage", main.gameObject);

        // The combat page holds what each battle tab shows; the battle's end overlay plays a while before it hands back;
        // the battle transition overlay holds the texts that it shows.
        main.combatViewController = Child("combatViewController", navMenu.combatPage).AddComponent<CombatViewController>();
        main.loadoutViewController = Child("loadoutViewController", navMenu.combatPage).AddComponent<BattleLoadoutViewController>();
        main.equipmentViewController = Child("equipmentViewController", navMenu.combatPage).AddComponent<BattleEquipmentViewController>();
        main.statsViewController = Child("statsViewController", navMenu.combatPage).AddComponent<BattleStatsViewController>();
        BattleTabsView battleTabs = main.battleTabsView = Child("battleTabsView", main.gameObject).AddComponent<BattleTabsView>();
        battleTabs.battleTabContent = main.combatViewController.gameObject;
        battleTabs.loadoutTabContent = main.loadoutViewController.gameObject;
        battleTabs.equipmentTabContent = main.equipmentViewController.gameObject;
        battleTabs.statsTabContent = main.statsViewController.gameObject;
        main.battleEndOverlayView = Child("battleEndOverlayView", main.gameObject).AddComponent<BattleEndOverlayView>();
        main.battleEndOverlayView.animationDuration = 1f;
        main.battleTransitionOverlay = Child("battleTransitionOverlay", main.gameObject).AddComponent<BattleTransitionOverlayView>();
        main.battleTransitionOverlay.overlay = Child("overlay", main.battleTransitionOverlay.gameObject);
        main.battleTransitionOverlay.headerText = Label("headerText", main.battleTransitionOverlay.overlay);
        main.battleTransitionOverlay.opponentNameText = Label("opponentNameText", main.battleTransitionOverlay.overlay);

        // The notification panel shows its text in its body; its closing clip hands the panel back when it ends.
        NotificationPanelView notifications = main.notificationPanelView = Child("notificationPanelView", main.gameObject).AddComponent<NotificationPanelView>();
        notifications.notificationBody = Child("notificationBody", notifications.gameObject);
        notifications.notificationText = Label("notificationText", notifications.notificationBody);
        notifications.animator = Clips(notifications.gameObject, 0.5f, "OnAnimationComplete", null, "ReverseAnimate");

        // The one overlay that popups are shown on (found by type, so it comes first).
        PopupPortal popupPortal = Child("popupPortal", main.gameObject).AddComponent<PopupPortal>();

        // Each nav button: its Image, its label and a second Image (images[1]).
        navMenu.productionButton = NavButton("productionButton", navMenu.gameObject, "PRODUCTION");
        navMenu.researchButton = NavButton("researchButton", navMenu.gameObject, "RESEARCH");
        navMenu.logButton = NavButton("logButton", navMenu.gameObject, "LOG");
        navMenu.combatButton = NavButton("combatButton", navMenu.gameObject, "COMBAT");

        // The research page shows the settings button that Main initializes; the settings popup is hidden until
        // that button shows it on the popup portal, and its credits show only in their container. Labelled buttons
        // set their first text graphic; a research item shows and hides its history button's parent, not itself.
        ResearchController research = main.researchController = main.researchPage.AddComponent<ResearchController>();
        research.toggleButtonView = LabelledButton<CompletedResearchToggleButtonView>("toggleButtonView", research.gameObject);
        ResearchItemView researchItem = Child("researchItemPrefab", prefabs).AddComponent<ResearchItemView>();
        researchItem.historyButton = Child("historyButton", Child("history", researchItem.gameObject)).AddComponent<Image>();
        research.researchItemPrefab = researchItem.gameObject;
        research.historyPopup = Child("historyPopup", research.gameObject).AddComponent<HistoryPopupView>();
        research.historyPopup.popupPortal = popupPortal;
        main.settingsButton = research.settingsButtonView = Child("settingsButton", research.gameObject).AddComponent<SettingsButtonView>();
        main.settingsButton.popupPortal = popupPortal;
        SettingsPopupView settingsPopup = main.settingsButton.settingsPopup = Child("settingsPopup", main.settingsButton.gameObject).AddComponent<SettingsPopupView>();
        settingsPopup.gameObject.SetActive(false);
        settingsPopup.creditsContainer = (RectTransform)Child("creditsContainer", settingsPopup.gameObject).transform;
        settingsPopup.creditsView = Child("creditsView", settingsPopup.creditsContainer.gameObject).AddComponent<SettingsCreditsView>();
        SettingsToggleSectionView toggleSection = Child("toggleSectionPrefab", prefabs).AddComponent<SettingsToggleSectionView>();
        toggleSection.buttonView = LabelledButton<AbstractButtonView>("buttonView", toggleSection.gameObject);
        settingsPopup.toggleSectionPrefab = toggleSection.gameObject;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static GameObject NavButton(string name, GameObject parent, string label)
    {
        GameObject button = Child(name, parent);
        button.AddComponent<Image>();
        Child("text", button).AddComponent<Text>().text = label;
        Child("shaderAnim", button).AddComponent<Image>();
        return button;
    }

    private static T LabelledButton<T>(string name, GameObject parent) where T : AbstractButtonView
    {
        T button = Child(name, parent).AddComponent<T>();
        button.textGraphics = new List<Text> { Child("text", button.gameObject).AddComponent<Text>() };
        return button;
    }

    // The details that a job panel shows and animates are one object: it holds the stats, the upgrade options, the
    // prestige details and the requirement rows. Each other part that the code shows and hides holds its texts: the
    // automation details; the main container (hidden on simplified and ad panels) with the details' repair mask; the
    // workers container with the mode switch, the workers module and the workers' repair mask; each repair mask its
    // cost. The worker buttons' third Image (images[2]) is the one JobPanelView tints.
    private static GameObject JobPanel(string name, GameObject parent)
    {
        JobPanelView view = Child(name, parent).AddComponent<JobPanelView>();
        GameObject panel = view.gameObject;
        view.detailsView = Child("details", panel).AddComponent<DetailsView>();
        view.details = view.detailsView.gameObject;
        view.statsView = Child("statsView", view.details).AddComponent<StatsView>();
        view.upgradeOptions = Child("upgradeOptions", view.details).AddComponent<UpgradeOptionsView>();
        PrestigeViewController prestige = view.prestigeViewController = Child("prestigeViewController", panel).AddComponent<PrestigeViewController>();
        prestige.detailsTotalDepartures = Label("detailsTotalDepartures", view.details);
        prestige.detailsCurrentPrestigeBonus = Label("detailsCurrentPrestigeBonus", view.details);
        prestige.detailsNextPrestigeBonus = Label("detailsNextPrestigeBonus", view.details);
        prestige.detailsNextCherryBonus = Label("detailsNextCherryBonus", view.details);
        prestige.detailsNextTotalBonus = Label("detailsNextTotalBonus", view.details);
        prestige.detailsCherryLabel = Label("detailsCherryLabel", view.details);

        view.automateDetails = Child("automateDetails", panel);
        view.automationRateText = Label("automationRateText", view.automateDetails);
        view.timeToCapText = Label("timeToCapText", view.automateDetails);
        view.timeToCapLabel = Label("timeToCapLabel", view.automateDetails);

        JobRestorationController restoration = view.restorationController = Child("restorationController", panel).AddComponent<JobRestorationController>();
        view.mainContainer = Child("mainContainer", panel);
        view.mainProgress = Child("mainProgress", view.mainContainer).AddComponent<ProgressBarView>();
        restoration.detailsBrokenMask = Child("detailsBrokenMask", view.mainContainer);
        restoration.detailsBrokenMaskCost = Label("detailsBrokenMaskCost", restoration.detailsBrokenMask);
        restoration.workersContainer = Child("workersContainer", panel);
        restoration.workersBrokenMask = Child("workersBrokenMask", restoration.workersContainer);
        restoration.workersBrokenMaskCost = Label("workersBrokenMaskCost", restoration.workersBrokenMask);
        view.switchButton = Child("switchButton", restoration.workersContainer);
        view.jobPanelModeText = Label("jobPanelModeText", view.switchButton);
        view.workersModule = Child("workersModule", restoration.workersContainer);
        view.workersQuantityLabel = Label("workersQuantityLabel", view.workersModule);
        view.addWorkerButton = WorkerButton("addWorkerButton", view.workersModule, "+");
        view.removeWorkerButton = WorkerButton("removeWorkerButton", view.workersModule, "-");

        // The details arrow's refusal clips show its error text and hand back when they end.
        view.detailsArrowView = Child("detailsArrowView", panel).AddComponent<DetailsArrowView>();
        view.detailsArrowView.errorText = Label("errorText", view.detailsArrowView.gameObject);
        view.detailsArrowView.animator = Clips(view.detailsArrowView.gameObject, 2f, "OnAnimationComplete", view.detailsArrowView.errorText.gameObject, "Animate", "AnimateDark");

        // Only the ad panel's mode shows the ad view.
        view.jobAdView = Child("jobAdView", panel).AddComponent<JobAdView>();
        view.jobAdView.signalButton = LabelledButton<JobAdSignalButton>("signalButton", view.jobAdView.gameObject);
        view.jobAdView.gameObject.SetActive(false);
        return panel;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Child(name, parent).AddComponent<Text>();
    }

    // An Animator on the view that its clips' event calls: each trigger plays a clip of the given length.
    private static Animator Clips(GameObject view, float length, string functionName, GameObject shown, params string[] triggers)
    {
        Animator animator = view.AddComponent<Animator>();
        foreach (string trigger in triggers)
        {
            var clip = new AnimationClip { trigger = trigger, length = length, functionName = functionName };
            if (shown != null) clip.shows.Add(shown);
            animator.clips.Add(clip);
        }
        return animator;
    }

    private static GameObject WorkerButton(string name, GameObject parent, string label)
    {
        GameObject button = Child(name, parent);
        button.AddComponent<Image>();
        Child("border", button).AddComponent<Image>();
        Child("icon", button).AddComponent<Image>();
        Child("text", button).AddComponent<Text>().text = label;
        return button;
    }
}
