/*
 * Serializable progress for one mission: its hashId, state, step and panel target id.
 */
using System;

[Serializable]
public class MissionData
{
    public int hashId;

    public int state;

    public int step;

    public int targetIdInPanel;
}
