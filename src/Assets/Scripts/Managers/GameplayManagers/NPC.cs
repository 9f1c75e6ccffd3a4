/*
 * Models NPC quest dialog as a three-level tree. An NPC holds one current task, a task holds an
 * ordered list of dialog chains, and a chain holds an ordered list of statements, each with up to
 * three displayed choices. Progress flows upward: completing a statement advances its chain, a
 * finished chain advances its task, and a finished task removes itself from the progress manager's
 * active tasks and clears the NPC's task. Requirements and choices wrap delegates, so availability
 * and effects are decided when they are checked, not when they are built. Statements read the
 * dialog text fields from the progress manager when constructed, so it must exist first.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NPC
{
    public NPCType type;
    public string name;
    public NPCTask currentTask;

    public NPC(NPCType _type)
    {
        type = _type;
    }

    public void SetTask(NPCTask task)
    {
        currentTask = task;
    }

    /// <summary>
    /// Removes the current task from the progress manager's ActiveTasks before Reset clears the
    /// reference; in the reverse order Remove would get null and the task would stay listed.
    /// </summary>
    public void TaskCompleted()
    {

        ApplicationManager.instance.gameManager.progressManager.ActiveTasks.Remove(currentTask);
        Reset();
    }

    public void Reset()
    {
        currentTask = null;
    }
}
public class NPCTask
{
    public string taskName = string.Empty;
    public string taskKey;
    public string taskDescription;
    public List<NPCDialogChain> dialogs = new List<NPCDialogChain>();
    /// <summary>
    /// Index of the dialog chain in progress; equals dialogs.Count once every chain has finished.
    /// </summary>
    public int currentDialog;
    public bool isComplete;
    public List<DialogRequirement> requirements = new List<DialogRequirement>();
    public NPC npc;
    public TaskType taskType;

    public NPCTask(NPC _npc, TaskType _taskType, string key)
    {
        npc = _npc;
        taskType = _taskType;
        taskKey = key;
    }

    /// <summary>
    /// Returns null once currentDialog has moved past the last chain, that is, after the task has
    /// completed or when it has no dialogs.
    /// </summary>
    public NPCDialogChain GetDialog()
    {
        if (dialogs.Count > currentDialog)
        {
            return dialogs[currentDialog];
        }
        else
        {
            return null;
        }
       
    }

    public void DialogCompleted()
    {
        // The early return keeps repeat calls after the last chain from incrementing further or
        // reporting completion twice.
        if (dialogs.Count <= currentDialog)
        {
            return;
        }

        // Example: with two chains and currentDialog 1, the increment gives 2, which reaches
        // Count, so the task is flagged complete and the NPC is told.
        currentDialog++;

        if (dialogs.Count <= currentDialog)
        {
            isComplete = true;
            npc.TaskCompleted();
        }
    }

    public void AddRequirement(DialogRequirement req)
    {
        requirements.Add(req);
    }

    /// <summary>
    /// Checks every requirement without stopping early and returns false if any fails; an empty
    /// list yields true. It goes through CheckRequirement, so a requirement with no delegate counts
    /// as met.
    /// </summary>
    public bool CanComplete()
    {
        bool canComplete = true;

        foreach (DialogRequirement req in requirements)
        {
            if (!req.CheckRequirement())
            {
                canComplete = false;
            }
        }

        return canComplete;
    }
}
public class NPCDialogChain
{
    public List<NPCStatement> statements = new List<NPCStatement>();
    public int currentStatement = 0;
    public bool isComplete = false;
    /// <summary>
    /// Owning task, notified when the last statement finishes and used to find the NPC type when
    /// the dialog is shown again.
    /// </summary>
    private NPCTask task;

    public NPCDialogChain(NPCTask _task)
    {
        task = _task;
    }

    public NPCStatement GetStatement()
    {
        if (statements.Count > currentStatement)
        {
            return statements[currentStatement];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Advances to the next statement. Past the end it flags the chain complete, advances the task
    /// and hides the dialog UI; otherwise it asks the UI to show the dialog again for the NPC's
    /// type. Example: with three statements, currentStatement 2 becomes 3 and the chain ends.
    /// </summary>
    public void StatementCompleted()
    {
        currentStatement++;
        if (statements.Count <= currentStatement)
        {
            isComplete = true; 
            task.DialogCompleted();
            ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();           
        }
        else
        {
            ApplicationManager.instance.gameManager.uiManager.ShowNPCDialog(task.npc.type);
        }
    }
}

public class NPCStatement
{
    public delegate string GetStatementText();
    public delegate void CompleteStatement();
    public string text;
    public GetStatementText getStatementText;
    public CompleteStatement doOnComplete;
    public bool isComplete;
    public List<DialogRequirement> requirements = new List<DialogRequirement>();
    public List<DialogChoice> dialogChoices = new List<DialogChoice>();
    private NPCDialogChain dialog;
    /// <summary>
    /// Four on-screen text slots: the first three carry choices, and the last is shown only when no
    /// choice is visible.
    /// </summary>
    private List<TextMeshProUGUI> ChoiceTexts = new List<TextMeshProUGUI>();
    
    public NPCStatement(NPCDialogChain _dialog, GetStatementText _statementDelegate, List<DialogChoice> choices = null)
    {
        ChoiceTexts.Add(ApplicationManager.instance.gameManager.progressManager.DialogText1);
        ChoiceTexts.Add(ApplicationManager.instance.gameManager.progressManager.DialogText2);
        ChoiceTexts.Add(ApplicationManager.instance.gameManager.progressManager.DialogText3);
        ChoiceTexts.Add(ApplicationManager.instance.gameManager.progressManager.DialogText4);
        dialog = _dialog;
        getStatementText = _statementDelegate;
        // The text delegate is called immediately, so it must be set; ShowStatement calls it again
        // so the text can change later.
        text = getStatementText();

        if (choices == null)
        {
            choices = new List<DialogChoice>();
        }

        // The caller's list replaces the default one by reference, so later edits to that list
        // show up in this statement.
        dialogChoices.Clear();
        dialogChoices = choices;
    }

    public void ShowStatement()
    {
        text = getStatementText();
        int visibleChoiceCount = 0;
        // Every slot, including the fallback, starts hidden each time.
        for (int i = 0; i < ChoiceTexts.Count; i++)
        {
            ChoiceTexts[i].transform.parent.gameObject.SetActive(false);
        }

        // Only the first Count - 1 slots hold choices, so choices beyond the third are never
        // shown. Example: with two choices where the second fails CanView, only slot one is shown,
        // visibleChoiceCount is 1 and the fallback stays hidden.
        for (int i = 0; i < ChoiceTexts.Count - 1; i++)
        {
            if (dialogChoices.Count > i)
            {
                ChoiceTexts[i].text = dialogChoices[i].dialogText;
                ChoiceTexts[i].transform.parent.gameObject.SetActive(false);
                if (dialogChoices[i].CanView())
                {
                    ChoiceTexts[i].transform.parent.gameObject.SetActive(true);
                    visibleChoiceCount++;
                }
            }
            else
            {
                break;
            }
        }

        // With no visible choice, including when there are no choices at all, the last slot is
        // shown instead.
        if (visibleChoiceCount == 0)
        {
            ChoiceTexts[ChoiceTexts.Count - 1].transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Calls each requirement's delegate directly and stops at the first that returns false; no
    /// requirements means true.
    /// </summary>
    public bool CanComplete()
    {
        bool canComplete = true;

        foreach (DialogRequirement req in requirements)
        {
            if (!req.doCheckRequirement())
            {
                canComplete = false;
                break;
            }
        }

        return canComplete;
    }

    /// <summary>
    /// Runs at most once, because later calls return as soon as isComplete is set. The order is
    /// statement callback, then chain advance (which may finish the task and hide the dialog), then
    /// the chosen choice's action; an index past the choice list skips the action.
    /// </summary>
    public void Complete(int choiceIndex)
    {
        if (isComplete || !CanComplete())
        {
            return;
        }

        isComplete = true;

        if (doOnComplete != null)
        {
            doOnComplete();
        }

        if (dialog != null)
        {
            dialog.StatementCompleted();
        }

        if (dialogChoices.Count > choiceIndex)
        {
            dialogChoices[choiceIndex].Run();
        }
    }
}

public class DialogRequirement
{
    public delegate bool CheckRequirementDelegate();
    public CheckRequirementDelegate doCheckRequirement;

    public DialogRequirement(CheckRequirementDelegate reqFunc)
    {
        doCheckRequirement = new CheckRequirementDelegate(reqFunc);
    }

    /// <summary>
    /// A null delegate counts as a met requirement.
    /// </summary>
    public bool CheckRequirement()
    {
        if (doCheckRequirement != null)
        {
           return doCheckRequirement();
        }

        return true;

    }
}

public class DialogChoice
{
    public delegate void DialogChoiceDelegate();
    public delegate bool DialogViewDelegate();

    public string dialogText;
    public DialogViewDelegate checkCanView;
    public DialogChoiceDelegate doChoice;

    /// <summary>
    /// Both delegates are optional: without doChoice, Run does nothing, and without checkCanView,
    /// the choice is always viewable.
    /// </summary>
    public DialogChoice(string _text, DialogChoiceDelegate _doChoice = null, DialogViewDelegate _checkCanView = null)
    {
        dialogText = _text;
       
        if (_doChoice != null)
        {
            doChoice = new DialogChoiceDelegate(_doChoice);
        }
       
        if (_checkCanView != null)
        {
            checkCanView = new DialogViewDelegate(_checkCanView);
        }
    }

    public void Run()
    {
        if (doChoice != null)
        {
            doChoice();
        }
    }

    public bool CanView()
    {
        if (checkCanView == null)
        {
            return true;
        }

        return checkCanView();
    }
}
