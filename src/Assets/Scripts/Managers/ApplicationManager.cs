/*
 * Keeps one persistent application object that owns the service components and switches between
 * the menu and game scenes. Awake records the singleton, collects sibling components, hooks scene
 * loads and starts loading the menu once localization is ready. Each later scene load either
 * builds or clears the game root, or resets server and listener state on return to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

    public class ApplicationManager : MonoBehaviour
    {
        public static ApplicationManager instance { get; private set; }

        public AnimationCurve PanelSlideX;
        public AnimationCurve PanelSlideY;
        public string MenuSceneName;
        public string GameSceneName;
        public GameSparksUnity gameSparksManager;
        public ServerManager serverManager;
        public ListenerManager listenerManager;
        public LocalizationManager localizationManager;
        public AudioManager audioManager;
        public GameManager gameManager;
        public GameObject rootGamePrefab;
        public FacebookManager facebookManager;
        public GooglePlayManager googlePlayManager;
        private GameObject rootObj;

        public bool isAuthenticated;

        void Awake()
        {
            // The first instance becomes the global one; a later copy destroys its own GameObject.
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);

            Application.runInBackground = true;

            // Every service is read from this same GameObject, so each must be attached alongside
            // it.
            gameSparksManager = GetComponent<GameSparksUnity>();
            serverManager = GetComponent<ServerManager>();
            listenerManager = GetComponent<ListenerManager>();
            localizationManager = GetComponent<LocalizationManager>();
            audioManager = GetComponent<AudioManager>();
            facebookManager = GetComponent<FacebookManager>();
            googlePlayManager = GetComponent<GooglePlayManager>();

            SceneManager.sceneLoaded += OnSceneLoaded;

            LoadMenu();
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == GameSceneName)
            {
                Transform rootTransform = GameObject.Find("Root").transform;
                // With more than one child under Root, every child is destroyed, working from the
                // last index down. With zero or one child, a new root prefab instance is created
                // there.
                if (rootTransform.childCount > 1)
                {
                    for (int i = rootTransform.childCount - 1; i >= 0; i--)
                    {
                        Destroy(rootTransform.GetChild(i).gameObject);
                    }
                }
                else
                {
                    rootObj = Instantiate(rootGamePrefab, rootTransform);
                }
            }
            else if (scene.name == MenuSceneName)
            {
                // Returning to the menu clears server and listener state and drops the game
                // manager reference.
                serverManager.Reset();
                listenerManager.Reset();
                gameManager = null;
            }
        }

        public void ReLoadGame()
        {
            Destroy(rootObj);
            SceneManager.LoadScene(GameSceneName);
        }

        public void LoadGame()
        {
            SceneManager.LoadScene(GameSceneName);
        }

        public void LoadMenu()
        {
            StartCoroutine(DoLoadMenu());
        }

        private IEnumerator DoLoadMenu()
        {
            // Waits one frame at a time until localization reports ready, so the menu never loads
            // before it.
            while (localizationManager.GetIsReady() == false)
            {
                yield return null;
            }
            Destroy(rootObj);
            SceneManager.LoadScene(MenuSceneName, LoadSceneMode.Single);
        }

        public void Quit()
        {
            Application.Quit();
        }
    }
