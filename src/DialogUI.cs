/*
 * Base for dialogs: Show and Hide toggle the GameObject, and isShow follows its enabled state
 * through OnEnable and OnDisable.
 */
using UnityEngine;

public class DialogUI : MonoBehaviour
{
    [HideInInspector]
    public bool isShow;

    /// <summary>
    /// A subclass that overrides this must call base, or isShow is not set on enable.
    /// </summary>
    protected virtual void OnEnable()
    {
        isShow = true;
    }

    private void OnDisable()
    {
        isShow = false;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
