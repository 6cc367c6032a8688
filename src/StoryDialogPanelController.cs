/*
 * Plays a DialogueSequence in a story panel. ShowDialogue resets the view and calls Process, which
 * applies name and portrait chunks until it shows one text chunk; each later call to Process
 * advances to the next text. When the sequence runs out, the panel is dismissed, and after the
 * transition it is deactivated before the end callback runs. Portraits load asynchronously and
 * appear when their texture arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoryDialogPanelController : BasePanelController {

    /// <summary>
    /// Prefixed to any line that doesn't already open with '[', so untagged lines get the default
    /// colour.
    /// </summary>
    private const string c_defaultColorTag = "[#000000]";

    public delegate void EndCB();
    private EndCB m_dialogueEndCB;

    [SerializeField]
    private UIStateToggleBtn m_dialogueBox;
    [SerializeField]
    private SpriteText m_portraitName;
    [SerializeField]
    private SimpleSprite m_portrait;

    private DialogueSequence m_curDialogSeq;

    private static bool s_init = false;
    // temp image name abbreviations
    private static Dictionary<string, string> s_portraitPathDict = null;
    private static void StaticInit()
    {
        if (!s_init)
        {
            s_portraitPathDict = new Dictionary<string, string>();
            s_portraitPathDict.Add("Lionking", "NPC_lion");
            s_portraitPathDict.Add("Frocki", "NPC_proki");
            s_portraitPathDict.Add("Rino", "NPC_rino");
            s_portraitPathDict.Add("Piko", "NPC_boar");
        }
    }

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        StaticInit();
    }

    public void ShowDialogue(DialogueSequence sequence, EndCB endCallback)
    {
        StaticInit();

        Activate();
        m_portraitName.Text = string.Empty;
        m_dialogueBox.Text = string.Empty;
        m_dialogueEndCB = endCallback;
        // Keeps the portrait off the UI layer until a portrait chunk's texture has loaded.
        m_portrait.gameObject.layer = (int)Layer.None;

        m_curDialogSeq = sequence;
        m_curDialogSeq.ReadyForEnumeration();
        Process();

        m_mainPanel.BringIn();
    }

    private void Process()
    {
        bool dialogueChanged = false;
        BaseDialogueSeqChunk chunk;
        // Stops after the first text chunk or at the end of the sequence. For CharName, Portrait,
        // Text, Text, the first call applies the name and portrait and shows the first text, the
        // second call shows the second text, and the third ends the dialogue.
        while (!dialogueChanged && (chunk = m_curDialogSeq.Next()) != null)
        {
            switch (chunk.Type)
            {
                case DialogueSeqChunkType.Text:
                    ProcessText(chunk as DialogueText);
                    dialogueChanged = true;
                    break;
                case DialogueSeqChunkType.CharName:
                    ProcessName(chunk as DialogueCharName);
                    break;
                case DialogueSeqChunkType.Portrait:
                    ProcessPortrait(chunk as DialoguePortrait);
                    break;
            }
        }
        // End of sequence
        if( !dialogueChanged )
        {
            OnEndDialogue();
        }
    }

    void ProcessText(DialogueText textChunk)
    {
        string text;
        // Reads the first character, so the text must be non-empty.
        if (textChunk.Text[0] == '[')
        {
            text = textChunk.Text;
        }
        else
        {
            text = c_defaultColorTag + textChunk.Text;
        }
        m_dialogueBox.Text = text;
    }

    void ProcessPortrait(DialoguePortrait portraitChunk)
    {
        if (portraitChunk.isNullPortrait)
        {
            m_portrait.gameObject.layer = (int)Layer.None;
            m_portrait.SetTexture(null);
        }
        else
        {
            FileSystemUtil fileSys = FileSystemUtil.Instance;
            string path = "Textures/UI/IMG/Tutorial/NPCPortrait/" + s_portraitPathDict[portraitChunk.ID]; // abbreviations
            // Loading is asynchronous, and any previous portrait texture stays set until
            // OnTextureLoad runs.
            fileSys.CoInstanceLoadTexture(path, OnTextureLoad, null, true);
        }
    }

    private void OnTextureLoad(UnityEngine.Texture returnTexture, object loadval)
    {
        m_portrait.SetTexture((Texture2D)returnTexture);
        int width = returnTexture.width;
        int height = returnTexture.height;
        // A 256×512 texture gives lower-left pixel (0, 511) and a 256 by 512 frame, covering the
        // whole texture.
        m_portrait.SetLowerLeftPixel(0, height - 1); // pixel origin at the upper left corner
        m_portrait.SetPixelDimensions(width, height);
        m_portrait.UpdateUVs();
        m_portrait.gameObject.layer = (int)Layer.UI;
    }

    void ProcessName(DialogueCharName nameChunk)
    {
        m_portraitName.Text = nameChunk.Name;
    }

    void OnEndDialogue()
    {
        // Registered before Dismiss so that the end callback runs only after the dismiss
        // transition finishes.
        m_mainPanel.AddTempTransitionDelegate(OnTransitionEnd);
        m_mainPanel.Dismiss();
    }

    void OnTransitionEnd(UIPanelBase panel, EZTransition transition)
    {
        Deactivate();
        if (m_dialogueEndCB != null)
        {
            m_dialogueEndCB();
        }
    }
}
