/*
 * Keeps every Canvas carrying this component in step with the screen: each instance adds itself to
 * a shared static list on Awake and removes itself on OnDestroy. Only the first registered
 * instance polls the screen each frame, comparing it with values cached in static fields. On
 * mobile it watches orientation and safe area; elsewhere it watches the pixel resolution. A change
 * updates the static isLandscape flag and raises the static events, and a safe-area change
 * re-anchors the "SafeArea" child of every registered canvas. A camera passed to
 * SetAllCanvasCamera is remembered, so canvases that register later pick it up too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class CanvasHelper : MonoBehaviour
{
		public static UnityEvent onOrientationChange = new UnityEvent();
		public static UnityEvent onResolutionChange = new UnityEvent();

		private static List<CanvasHelper> helpers = new List<CanvasHelper>();
		/// <summary>
		/// Shared by all instances, so only the first Awake captures the screen baseline and later
		/// canvases do not reset it.
		/// </summary>
		private static bool screenChangeVarsInitialized = false;
		private static ScreenOrientation lastOrientation = ScreenOrientation.Unknown;
		private static Vector2 lastResolution = Vector2.zero;
		private static Vector2 lastSafeArea = Vector2.zero;
		private static Camera wantedCanvasCamera;

		private Canvas canvas;
		private CanvasScaler scaler;
		private RectTransform rectTransform;
		private RectTransform safeAreaTransform;

		/// <summary>
		/// Starts false and is only recomputed when a change is detected, so it does not describe
		/// the starting screen until something changes.
		/// </summary>
		public static bool isLandscape
		{
			get;
			private set;
		}

		#region Mono Behaviours

		private void Awake()
		{
			if(!helpers.Contains(this))
				helpers.Add(this);

			canvas = GetComponent<Canvas>();
			scaler = GetComponent<CanvasScaler>();
			rectTransform = GetComponent<RectTransform>();

			// Lets a canvas that registers after SetAllCanvasCamera pick up the remembered camera.
			UpdateCanvasCamera();

			// Optional child; when it is absent, ApplySafeArea does nothing and SafeAreaSize skips
			// this canvas.
			safeAreaTransform = transform.Find("SafeArea") as RectTransform;

			if (screenChangeVarsInitialized == false)
			{
				lastOrientation = Screen.orientation;
				lastResolution.x = Screen.width;
				lastResolution.y = Screen.height;
				lastSafeArea = Screen.safeArea.size;
				screenChangeVarsInitialized = true;
			}
		}

		private void Start()
		{
			ApplySafeArea();
		}

		private void Update()
		{
			// Only the first registered helper polls, so each change is detected and raised once,
			// however many canvases exist.
			if (helpers[0] != this)
				return;

			if (Application.isMobilePlatform)
			{
				if (Screen.orientation != lastOrientation)
					OrientationChanged();

				if (Screen.safeArea.size != lastSafeArea)
					SafeAreaChanged();
			}
			else
			{
				if (Screen.width != lastResolution.x || Screen.height != lastResolution.y)
					ResolutionChanged();
			}
		}

		#endregion

		#region Instance Functions

		/// <summary>
		/// Turns the screen safe area into normalized anchors by dividing its pixel corners by the
		/// canvas pixel size. E.g. on a 1125x2436 canvas with the safe area at (0,102) and size
		/// 1125x2202, anchorMin is (0, 0.042) and anchorMax is (1, 0.946).
		/// </summary>
		private void ApplySafeArea()
		{
			if (safeAreaTransform == null)
				return;

			Rect safeArea = Screen.safeArea;

			Vector2 anchorMin = safeArea.position;
			Vector2 anchorMax = safeArea.position + safeArea.size;

			anchorMin.x /= canvas.pixelRect.width;
			anchorMin.y /= canvas.pixelRect.height;

			anchorMax.x /= canvas.pixelRect.width;
			anchorMax.y /= canvas.pixelRect.height;

			safeAreaTransform.anchorMin = anchorMin;
			safeAreaTransform.anchorMax = anchorMax;
		}

		private void UpdateCanvasCamera()
		{
			// Only fills canvases that have no camera; a camera already assigned is kept.
			if(canvas.worldCamera == null && wantedCanvasCamera != null)
				canvas.worldCamera = wantedCanvasCamera;
		}

		private void OnDestroy()
		{
			if(helpers != null)
			if (helpers.Contains(this))
				helpers.Remove(this);
		}

		#endregion

		#region Private Static Functions

		private static void OrientationChanged()
		{
			// Also refreshes the cached resolution, but does not raise onResolutionChange.
			lastOrientation = Screen.orientation;
			lastResolution.x = Screen.width;
			lastResolution.y = Screen.height;

			// On this mobile path landscape is read from the orientation enum, while
			// ResolutionChanged decides by comparing width and height.
			isLandscape = lastOrientation == ScreenOrientation.Landscape ||
						  lastOrientation == ScreenOrientation.LandscapeLeft ||
						  lastOrientation == ScreenOrientation.LandscapeRight;

			onOrientationChange.Invoke();
		}

		private static void ResolutionChanged()
		{
			if (lastResolution.x == Screen.width && lastResolution.y == Screen.height)
				return; 

			lastResolution.x = Screen.width;
			lastResolution.y = Screen.height;

			isLandscape = Screen.width > Screen.height;

			onResolutionChange.Invoke();
		}

		private static void SafeAreaChanged()
		{
			if (lastSafeArea == Screen.safeArea.size)
				return; 

			lastSafeArea = Screen.safeArea.size;

			// Every registered canvas is re-anchored, not just the one that polls.
			for (int i = 0; i < helpers.Count; i++)
				helpers[i].ApplySafeArea();
		}

		#endregion

		#region Static Functions

		public static void SetAllCanvasCamera(Camera cam)
		{
			if(wantedCanvasCamera == cam)
				return;

			wantedCanvasCamera = cam;

			for (int i = 0; i < helpers.Count; i++)
				helpers[i].UpdateCanvasCamera();
		}

		public static Vector2 CanvasSize()
		{
			// Reads the first registered helper, so at least one canvas must be registered.
			return helpers[0].rectTransform.sizeDelta;
		}

		public static Vector2 SafeAreaSize()
		{
			for (int i = 0; i < helpers.Count; i++)
			{
				if (helpers[i].safeAreaTransform != null)
					return helpers[i].safeAreaTransform.sizeDelta;
			}

			// Falls back to the full canvas size when no registered canvas has a SafeArea child.
			return CanvasSize();
		}

		#endregion
}
