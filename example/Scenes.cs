// The game's two scenes as the engine loads them: Title, then Loading with Main. Only what the code indexes
// or must share is built here; every other serialized reference is a blank placeholder.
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

        // The pages that the nav menu switches are the ones that Main lays out.
        NavMenuView navMenu = Child("navMenu", main.gameObject).AddComponent<NavMenuView>();
        main.navMenu = navMenu;
        navMenu.main = main;
        navMenu.productionPage = main.productionPage = Child("productionPage", main.gameObject);
        navMenu.researchPage = main.researchPage = Child("researchPage", main.gameObject);
        main.logView = Child("logPage", main.gameObject).AddComponent<LogView>();
        navMenu.logPage = main.logView.gameObject;
        navMenu.combatPage = Child("combatPage", main.gameObject);

        // The research page shows the settings button that Main initializes.
        main.researchController = main.researchPage.AddComponent<ResearchController>();
        main.settingsButton = Child("settingsButton", main.researchPage).AddComponent<SettingsButtonView>();
        main.researchController.settingsButtonView = main.settingsButton;

        // Each nav button: its Image, a Text child and a second Image (images[1]).
        navMenu.productionButton = NavButton("productionButton", navMenu.gameObject);
        navMenu.researchButton = NavButton("researchButton", navMenu.gameObject);
        navMenu.logButton = NavButton("logButton", navMenu.gameObject);
        navMenu.combatButton = NavButton("combatButton", navMenu.gameObject);

        // Prefabs are assets, not live scene objects: they wait under an inactive holder.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        main.jobPanelViewPrefab = JobPanel("JobPanel", prefabs);
        main.jobPanelPrestigeViewPrefab = JobPanel("JobPanelPrestige", prefabs);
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

    // The worker buttons' third Image (images[2]) is the one JobPanelView tints.
    private static GameObject JobPanel(string name, GameObject parent)
    {
        JobPanelView view = Child(name, parent).AddComponent<JobPanelView>();
        view.addWorkerButton = WorkerButton("addWorkerButton", view.gameObject);
        view.removeWorkerButton = WorkerButton("removeWorkerButton", view.gameObject);
        return view.gameObject;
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
