/*
 * Shows one modal confirm dialog in answer to a notification and writes the player's answer back
 * into the request object that the caller still holds. A caller posts a ConfirmDialogReference,
 * and TryShowConfirmationDialog fills in the texts, the cancel button and the optional image and
 * description. It then activates the dialog and registers it with the menu controller. Confirm,
 * Cancel or Escape set the reference's result to Confirm or Cancel and unregister the dialog, so a
 * caller polling that field sees the answer. A request that arrives while the dialog is already
 * showing is marked Abort at once and is not shown.
 */
using FMODUnity;
using System;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDialogHandler : MonoBehaviour, IMenuControlable
{
    [Header("Holders")]
    [SerializeField] private GameObject _cancelHolder = null;
    [SerializeField] private GameObject _imageNoDescriptionHolder = null;
    [SerializeField] private GameObject _imageWithDescriptionHolder = null;
    [SerializeField] private GameObject _descriptionHolder = null;

    [Header("Texts")]
    [SerializeField] private TMP_Text _dialogText = null;
    [SerializeField] private TMP_Text _confirmText = null;
    [SerializeField] private TMP_Text _cancelText = null;
    [SerializeField] private Image _imageNoDescription = null;
    [SerializeField] private Image _imageWithDescription = null;
    [SerializeField] private TMP_Text _descriptionText = null;

    [Header("Audio")]
    [SerializeField][EventRef] private string _confirmEvent = "";
    [SerializeField][EventRef] private string _cancelEvent = "";

    private ConfirmDialogReference currentDialog;

    /// <summary>
    /// Whether this GameObject is active is the only record of whether a dialog is open; Confirm
    /// and Cancel close the dialog by deactivating the object.
    /// </summary>
    private bool IsDialogActive => gameObject.activeInHierarchy;

    /// <summary>
    /// Must be called before any dialog can appear, since showing is driven only by the
    /// showConfirmDialogNtf notification.
    /// </summary>
    public void InitializeNotifications() => NtfUtils.notifications.AddObserver(TryShowConfirmationDialog, Utils.showConfirmDialogNtf);
    
    private void TryShowConfirmationDialog(object sender, object args)
    {
        ConfirmDialogReference dialogRef = (ConfirmDialogReference)args;

        if (dialogRef == null) return;
        if (dialogRef.Equals(null)) return;

        //If already active, reject the dialog immediatly
        if (IsDialogActive)
        {
            dialogRef.result = DialogResult.Abort;
            return;
        }
        //Else handle it

        currentDialog = dialogRef;

        _dialogText.text = currentDialog.dialog;
        _confirmText.text = currentDialog.confirm;
        _cancelText.text = currentDialog.cancel;

        // Only an exactly empty cancel label hides the cancel button and leaves a single confirm
        // button; OnEscapePressed reads this holder to choose between Cancel and Confirm.
        _cancelHolder.SetActive(currentDialog.cancel != "");

        // With a description, the sprite goes to the image beside the text; without one, it goes
        // to the standalone image. Either image holder appears only when a sprite is given.
        if (currentDialog.description != "")
        {
            _imageNoDescriptionHolder.SetActive(false);
            _imageWithDescription.sprite = currentDialog.sprite;
            _imageWithDescriptionHolder.SetActive(currentDialog.sprite != null);
            _descriptionText.text = currentDialog.description;
            _descriptionHolder.SetActive(true);
        }
        else
        {
            _descriptionHolder.SetActive(false);
            _imageWithDescriptionHolder.SetActive(false);
            _imageNoDescription.sprite = currentDialog.sprite;
            _imageNoDescriptionHolder.SetActive(currentDialog.sprite != null);
        }

        gameObject.SetActive(true);
        SetMenuControl(true);
    }

    public void Confirm()
    {
        RuntimeManager.PlayOneShot(_confirmEvent);

        // Setting result is how the answer reaches the caller, which keeps the reference and waits
        // for the value to leave None.
        currentDialog.result = DialogResult.Confirm;
        gameObject.SetActive(false);
        SetMenuControl(false);
    }

    public void Cancel()
    {
        RuntimeManager.PlayOneShot(_cancelEvent);

        currentDialog.result = DialogResult.Cancel;
        gameObject.SetActive(false);
        SetMenuControl(false);
    }

    public void SetMenuControl(bool enabled)
    {
        if (enabled)
        {
            MiscUtils.menuController?.AddOpenedMenu(this);
        }
        else
        {
            MiscUtils.menuController?.RemoveOpenedMenu(this);
        }
    }

    public void OnEscapePressed(bool close = true) //Default close value just to mantain the interface, no real use
    {
        if (gameObject.activeInHierarchy)
        {
            if (_cancelHolder.activeInHierarchy)
            {
                Cancel();
            }
            else
            {
                Confirm();
            }
        }
    }
}

/// <summary>
/// Request and reply in one object: the caller fills in the texts, and the dialog handler writes
/// result.
/// </summary>
public class ConfirmDialogReference
{
    public string dialog;
    public string confirm;
    public string cancel;
    public Sprite sprite;
    public string description;

    public DialogResult result = DialogResult.None;

    public ConfirmDialogReference(string dialog, string confirm, string cancel, Sprite sprite, string description = "")
    {
        this.dialog = dialog;
        this.confirm = confirm;
        this.cancel = cancel;
        this.sprite = sprite;
        this.description = description;

        result = DialogResult.None;
    }
}
