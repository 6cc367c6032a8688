/*
 * Stores dialogue sequences under string keys. DialogueXmlLoaderHandler fills the store by calling
 * AddDialogueSequence each time a Dialogue element closes, and GetDialogueSequence reads a
 * sequence back by the same key.
 */
using System.Collections.Generic;
using Mono.Xml;
using UnityEngine;

public class DialogueXmlLoader : BaseXmlLoader<DialogueXmlLoaderHandler>
{
    protected Dictionary<string, DialogueSequence> m_dialogues = new Dictionary<string, DialogueSequence>();
    
    private void Awake()
    {
        m_Handler = new DialogueXmlLoaderHandler();
        // The handler is created before Load runs, so any parse started from Awake already has a
        // handler to receive its callbacks.
        if (m_loadAtInit && m_loadState == eLoadState.prepare)
            Load();
    }

    public void AddDialogueSequence(string key, DialogueSequence data)
    {
        // A repeated key is logged and dropped, so the first sequence read for that key is the one
        // kept.
        if (m_dialogues.ContainsKey(key))
        {
            DebugUtil.Error("I) DialogueXmlLoader:AddDialogueSequence is failed! key = " + key);
            return;
        }
        m_dialogues.Add(key, data);
    }

    public DialogueSequence GetDialogueSequence(string id)
    {
        // An unknown id makes the dictionary indexer throw KeyNotFoundException; nothing is
        // logged.
        return m_dialogues[id];
    }

    void OnLoadCompleted()
    {
    }

    public override void ClearAllData()
    {
        m_dialogues.Clear();
    }
}
