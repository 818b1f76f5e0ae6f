/*
 * Rename view. It pre-fills the field with the stored player name and validates the typed name on
 * OK. On success it writes the name to GameManager.me, pushes the profile with SaveToRemote, shows
 * a success toast, and reports ACTION_OK. On failure it stays open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using I2.Loc;

[Prefab(name = "Prefabs/DialogEditName", siblingIndex = 100)]
public class DialogEditNamePrefab : BaseDialog<DialogEditName, DialogEditNamePrefab>
{
    public Button btnOk;
    public Button btnClose;
    public InputField inputName;

    protected override void Prepare()
    {
        // A null or empty stored name leaves the field's current text as it is.
        if(GameManager.me.name != null && GameManager.me.name.Length > 0)
        {
            inputName.text = GameManager.me.name;
        }
    }

    protected override void Init()
    {
        btnOk.onClick.AddListener(OnOkClick);
        btnClose.onClick.AddListener(OnCloseClick);
    }

    void OnOkClick()
    {
        string newName = inputName.text;

        // Accepted names are 6 to 20 characters, each an ASCII letter, digit, underscore or space.
        // For example "ab" fails on length and "player#1" fails on the pattern. Either failure
        // clears the field and shows a toast while the dialog stays open.
        if(newName == null || !Regex.IsMatch(newName, "^[a-zA-Z0-9_ ]+$") || newName.Length < 6 || newName.Length > 20)
        {
            inputName.text = "";
            new Toast(ScriptLocalization.invalid_name_content).Show();
        }
        else
        {
            // The name is set before SaveToRemote so the pushed profile carries it.
            GameManager.me.name = newName;
            GameManager.me.SaveToRemote();
            new Toast(ScriptLocalization.successfully).Show();
            if (data.callbackAction != null)
            {
                data.callbackAction(DialogEditName.ACTION_OK);
            }
            Close();
        }
    }

    void OnCloseClick()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogEditName.ACTION_CLOSE);
        }
        Close();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCloseClick();
        }
    }
}
