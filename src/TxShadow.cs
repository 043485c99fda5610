/*
 * Keeps a text and its shadow copy in step: setting text writes both, and reading returns the main
 * one.
 */
using UnityEngine.UI;
using UnityEngine;

public class TxShadow : MonoBehaviour
{
    public Text _text;
    public Text _shadowText;
    public string text
    {
        get { return _text.text; }
        set
        {
            _text.text = value;
            _shadowText.text = value;
        }
    }
}
