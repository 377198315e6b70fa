/*
 * Lets a UI component be tied to a GDPRDialogController and asked to show or hide, with show
 * options keyed by DialogOptions.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Services.DataPolicy;

namespace BrataRen.Framework.Services.DataPolicy.UI
{
  public enum DialogOptions
  {
    SHOW_WITH_ALLOW_DENY,
    EXISTING_PLAYER_FIRST_TIME_AFTER_WELLEZO,
    SKIP_CONSENT,
    CONFIRMATION_EMAIL,
    SHOW_ENTER_EMAIL_ERROR,
    CONSENT_STATUS,
    CONNECTION_ERROR
  }

  public interface IGDPRControllerAware
  {
    void SetGDPRDialogController( GDPRDialogController dialogController );
    GDPRDialogController GetGDPRDialogController();
    /// <summary>
    /// options is optional and may be null; values are typed as object, so each consumer casts per
    /// key.
    /// </summary>
    bool RequestShow(Dictionary<DialogOptions, object> options = null);
    bool RequestHide();
    GDPRDialogController.DialogType GetDialogType();
  }
}
