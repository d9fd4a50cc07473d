/*
 * Quest display base that lazily finds its parent QuestManager, runs a subclass start hook, then
 * hides itself.
 */
using UnityEngine;

public class QuestDisplayBase : DisplayBase
{
    private QuestManager _questManager;

    protected QuestManager questManager
    {
        get
        {
            // A null search result is not cached, so the parent search repeats on every access
            // until a manager is found.
            if (_questManager == null)
            {
                _questManager = NGUITools.FindInParents<QuestManager>(this.gameObject);
            }
            return _questManager;
        }
    }

    public sealed override void OnAwake()
    {
    }

    public sealed override void OnStart()
    {
        OnQuestStart();
        SetActive(false);
    }

    protected virtual void OnQuestStart()
    {
    }
}
