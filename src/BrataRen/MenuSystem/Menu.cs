using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.MenuSystem {

public abstract class Menu : MonoBehaviour {
    #region Properties

    [SerializeField]
    private bool isPopup;
    public bool IsPopup { get { return this.isPopup; } }

    /// <summary>
    ///   Gets the menu's transition controllers.
    /// </summary>
    /// <value> The menu's transition controllers. </value>
    protected TransitionController[] transitionControllers { get; private set; }

    /// <summary>
    ///   Gets a reference of the menu manager the menu belongs to.
    /// </summary>
    /// <value> A reference of the menu manager the menu belongs to. </value>
    protected MenuManager menuManager { get; private set; }

    #endregion

    #region Control Methods

    /// <summary>
    ///   Initializes the menu.
    /// </summary>
    internal void Initialize(MenuManager menuManager) {
        this.menuManager = menuManager;
        transitionControllers = GetComponentsInChildren<TransitionController>();
    }

    /// <summary>
    ///   Initializes the menu.
    /// </summary>
    internal void InitStartBeforeEnable() {
        InitBeforeEnable();
    }

    /// <summary>
    ///   Called by the menu manager before the presentation of the menu.
    /// </summary>
    internal void OnWillAppear(Action OnAppearCompleted = null) {
        this.OnAppearCompleted = OnAppearCompleted;
        OnBeforeAppear();
        gameObject.SetActive(true);
        if (IsPopup) {
            transform.SetAsLastSibling();
        }
        transitionControllerCheckList = new List<int>();
        foreach (var controller in transitionControllers) {
            var id = controller.GetHashCode();
            transitionControllerCheckList.Add(id);
            controller.Appear(() => OnTransitionCompleted(id, true));
        }
        if (transitionControllers.Length == 0) {
            OnTransitionCompleted(0, true);
        }
    }

    /// <summary>
    ///   Called by the menu manager before the removal of the menu.
    /// </summary>
    internal void OnWillDisappear(Action OnDisappearCompleted = null) {
        this.OnDisappearCompleted = OnDisappearCompleted;
        OnBeforeDisappear();
        transitionControllerCheckList = new List<int>();
        foreach (var controller in transitionControllers) {
            var id = controller.GetHashCode();
            transitionControllerCheckList.Add(id);
            controller.Disappear(() => OnTransitionCompleted(id, false));
        }
        if (transitionControllers.Length == 0) {
            OnTransitionCompleted(0, false);
        }
    }

    private Action OnAppearCompleted;
    private Action OnDisappearCompleted;
    private List<int> transitionControllerCheckList;

    /// <summary>
    ///   Called by the menu manager after the presentation of the menu.
    /// </summary>
    internal void OnDidAppear() {
        OnAfterAppear();
    }

    /// <summary>
    ///   Called by the menu manager after the removal of the menu.
    /// </summary>
    internal void OnDidDisappear() {
        gameObject.SetActive(false);
        OnAfterDisappear();
    }

    /// <summary>
    ///   Called by the menu manager before covering the presented menu.
    /// </summary>
    internal void OnWillBeOverlaid() {
        OnBeforeOverlay();
    }

    /// <summary>
    ///   Called by the menu manager after the menu  has been completely covered.
    /// </summary>
    internal void OnIsOverlaid() {
        OnAfterOverlay();
    }

    /// <summary>
    ///   Called by the menu manager before removing the menu above the menu.
    /// </summary>
    internal void OnWillBeRevealed() {
        OnBeforeReveal();
    }

    /// <summary>
    ///   Called by the menu manager after removing the menu above the menu.
    /// </summary>
    internal void OnIsRevealed() {
        OnAfterReveal();
    }

    /// <summary>
    ///   Called when the end user attempts to return to the previous menu.
    /// </summary>
    internal bool HandleBackButton() {
        return false;
    }

    /// <summary>
    ///   Called before enable of the game object
    /// </summary>
    protected virtual void InitBeforeEnable(){
    }

    /// <summary>
    ///   Called immediately before the presentation of the menu.
    /// </summary>
    protected virtual void OnBeforeAppear() {
    }

    /// <summary>
    ///   Called immediately after the presentation of the menu.
    /// </summary>
    protected virtual void OnAfterAppear() {
    }

    /// <summary>
    ///   Called immediately before the removal of the menu.
    /// </summary>
    protected virtual void OnBeforeDisappear() {
    }

    /// <summary>
    ///   Called immediately after the removal of the menu.
    /// </summary>
    protected virtual void OnAfterDisappear() {
    }

    /// <summary>
    ///   Called immediately before the menu is overlaid by another menu.
    /// </summary>
    protected virtual void OnBeforeOverlay() {
    }

    /// <summary>
    ///   Called after another menu completely overlays the menu.
    /// </summary>
    protected virtual void OnAfterOverlay() {
    }

    /// <summary>
    ///   Called immediately before the other menu, that overlays this menu,
    ///   will be removed.
    /// </summary>
    protected virtual void OnBeforeReveal() {
    }

    /// <summary>
    ///   Called after the menu that overlays this menu has been removed.
    /// </summary>
    protected virtual void OnAfterReveal() {
    }

    #endregion

    private void OnTransitionCompleted(int hashCode, bool isAppear) {
        transitionControllerCheckList.Remove(hashCode);
        if (transitionControllerCheckList.Count == 0) {
            if (isAppear) {
                OnDidAppear();
                if (OnAppearCompleted != null) {
                    OnAppearCompleted();
                }
            } else {
                OnDidDisappear();
                if (OnDisappearCompleted != null) {
                    OnDisappearCompleted();
                }
            }
        }
    }
}
}
