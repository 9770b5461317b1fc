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

        // The combat page holds what each battle tab shows; the battle's end overlay plays a while before it hands back.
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

        // The notification panel's closing clip hands the panel back when it ends.
        NotificationPanelView notifications = main.notificationPanelView = Child("notificationPanelView", main.gameObject).AddComponent<NotificationPanelView>();
        notifications.animator = Clips(notifications.gameObject, 0.5f, "OnAnimationComplete", null, "ReverseAnimate");

        // The one overlay that popups are shown on (found by type, so it comes first).
        PopupPortal popupPortal = Child("popupPortal", main.gameObject).AddComponent<PopupPortal>();

        // Each nav button: its Image, a Text child and a second Image (images[1]).
        navMenu.productionButton = NavButton("productionButton", navMenu.gameObject);
        navMenu.researchButton = NavButton("researchButton", navMenu.gameObject);
        navMenu.logButton = NavButton("logButton", navMenu.gameObject);
        navMenu.combatButton = NavButton("combatButton", navMenu.gameObject);

        // The research page shows the settings button that Main initializes; the settings popup is hidden until
        // that button shows it. Labelled buttons set their first text graphic; a research item shows and hides
        // its history button's parent, not itself.
        ResearchController research = main.researchController = main.researchPage.AddComponent<ResearchController>();
        research.toggleButtonView = LabelledButton<CompletedResearchToggleButtonView>("toggleButtonView", research.gameObject);
        ResearchItemView researchItem = Child("researchItemPrefab", prefabs).AddComponent<ResearchItemView>();
        researchItem.historyButton = Child("historyButton", Child("history", researchItem.gameObject)).AddComponent<Image>();
        research.researchItemPrefab = researchItem.gameObject;
        research.historyPopup = Child("historyPopup", research.gameObject).AddComponent<HistoryPopupView>();
        research.historyPopup.popupPortal = popupPortal;
        main.settingsButton = research.settingsButtonView = Child("settingsButton", research.gameObject).AddComponent<SettingsButtonView>();
        SettingsPopupView settingsPopup = main.settingsButton.settingsPopup = Child("settingsPopup", main.settingsButton.gameObject).AddComponent<SettingsPopupView>();
        settingsPopup.gameObject.SetActive(false);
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

    private static GameObject NavButton(string name, GameObject parent)
    {
        GameObject button = Child(name, parent);
        button.AddComponent<Image>();
        Child("text", button).AddComponent<Text>();
        Child("shaderAnim", button).AddComponent<Image>();
        return button;
    }

    private static T LabelledButton<T>(string name, GameObject parent) where T : AbstractButtonView
    {
        T button = Child(name, parent).AddComponent<T>();
        button.textGraphics = new List<Text> { Child("text", button.gameObject).AddComponent<Text>() };
        return button;
    }

    // The details that a job panel shows and animates are one object; the worker buttons' third Image
    // (images[2]) is the one JobPanelView tints.
    private static GameObject JobPanel(string name, GameObject parent)
    {
        JobPanelView view = Child(name, parent).AddComponent<JobPanelView>();
        view.detailsView = Child("details", view.gameObject).AddComponent<DetailsView>();
        view.details = view.detailsView.gameObject;
        // The details arrow's refusal clips show its error text and hand back when they end.
        view.detailsArrowView = Child("detailsArrowView", view.gameObject).AddComponent<DetailsArrowView>();
        view.detailsArrowView.errorText = Child("errorText", view.detailsArrowView.gameObject).AddComponent<Text>();
        view.detailsArrowView.animator = Clips(view.detailsArrowView.gameObject, 2f, "OnAnimationComplete", view.detailsArrowView.errorText.gameObject, "Animate", "AnimateDark");
        view.addWorkerButton = WorkerButton("addWorkerButton", view.gameObject);
        view.removeWorkerButton = WorkerButton("removeWorkerButton", view.gameObject);
        return view.gameObject;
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

    private static GameObject WorkerButton(string name, GameObject parent)
    {
        GameObject button = Child(name, parent);
        button.AddComponent<Image>();
        Child("border", button).AddComponent<Image>();
        Child("icon", button).AddComponent<Image>();
        return button;
    }
}
