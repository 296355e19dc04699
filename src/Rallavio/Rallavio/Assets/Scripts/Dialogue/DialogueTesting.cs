/*
 * Test-scene helper. On Start it labels one button per configured Yarn bool variable, hides the
 * buttons without a matching name, and adds the script to the DialogueManager. The buttons then
 * flip variables in an InMemoryVariableStorage, start the conversation at the chosen node, or log
 * every stored variable.
 */
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

public class DialogueTesting : MonoBehaviour
{
    [Header("Writing")]
    [SerializeField]
    private YarnProgram _script;
    [SerializeField]
    private string _startNode = "";
    
    [Header("Variables")]
    [SerializeField]
    private string[] _boolVariableNames;
    [SerializeField]
    private Text[] _boolButtonTexts;

    [Header("References")]
    [SerializeField]
    private DialogueManager _dialogueManager;
    [SerializeField]
    private InMemoryVariableStorage _storage;
    
    private void Start()
    {
        // E.g. with three button texts and two names, the first two read Change <name> and the
        // third's parent object is disabled.
        for(int i = 0; i < _boolButtonTexts.Length; ++i)
        {
            if (i < _boolVariableNames.Length)
            {
                _boolButtonTexts[i].text = "Change " + _boolVariableNames[i];
            }
            else
            {
                _boolButtonTexts[i].transform.parent.gameObject.SetActive(false);
            }
        }
        
        _dialogueManager.AddDialogue(_script);
    }

    public void ConversationTest()
    {
        _dialogueManager.StartConversation(_startNode);
    }

    public void SetBoolVariable(int index)
    {
        // Button indices are checked against the name list, not the button list.
        if(index < 0 || index >= _boolVariableNames.Length)
        {
            Debug.LogError("Index error while setting variable names");
            return;
        }
        var varName = _boolVariableNames[index];
        // The stored value is read as a bool and inverted, and the inverted value is written back.
        var newValue = _storage.GetValue(varName).AsBool;
        newValue = !newValue;
        Debug.Log("Setting " + varName + " to " + newValue.ToString());
        _storage.SetValue(varName, newValue);
    }

    public void CheckVariables()
    {
        foreach(var variable in _storage)
        {
            string varName = variable.Key;
            Yarn.Value value = variable.Value;
            Debug.Log(varName + ' ' + value);
        }
    }
}
