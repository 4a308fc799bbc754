/*
 * Pairs a UIToggle with a highlight sprite and a linked GameObject, go, and shows both only while
 * the toggle is on.
 */
using UnityEngine;
using DevelopEngine;

public class ToggleExt : MonoBehaviour {
    private UIToggle _uiToggle;
    public GameObject go;
    private GameObject _Chose;
    private void FindGameObjects() {
        _uiToggle = GetComponent<UIToggle>();
        _Chose = transform.Find("_choseSprite").gameObject;
    }

    private void RegisterEvent() {
        _uiToggle.onChange.Add(new EventDelegate(OnValueChange));
    }

    private void OnValueChange() {
        if (_uiToggle.value) {
            OnValueTrue();
        }
        else {
            OnValueFalse();
        }
    }

    private void OnValueTrue() {
        _Chose.SetActive(true);
        go.SetActive(true);
    }

    private void OnValueFalse() {
        _Chose.SetActive(false);
        go.SetActive(false);
    }


    private bool _isInit;
    private void Init() {
        _isInit = true;
        FindGameObjects();
        RegisterEvent();
    }

    /// <summary>
    /// Init runs once, on first use. The handler is called directly after setting the value, so the
    /// highlight and go match the new state within this call. go has to be assigned outside the
    /// code, since nothing here finds it.
    /// </summary>
    public void InitWithUiToggle(UIToggle uiToggle) {
        if (_isInit == false) {
            Init();
        }
        if (uiToggle == _uiToggle) {
            _uiToggle.value = true;
            OnValueTrue();
        }
        else {
            _uiToggle.value = false;
            OnValueFalse();
        }
    }
}
