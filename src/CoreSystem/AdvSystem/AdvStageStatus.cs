namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Step of the current cut, kept in AdventureDataControl.stageStatus. Only compared and
    /// assigned, so the order carries no meaning.
    /// </summary>
    public enum AdvStageStatus
    {
        start,
        CheckDrawViewData,
        SetViewDataStage,
        snapScreen,
        execTransScene,
        execSoundPlay,
        execMovePlay,
        execAnimePlay,
        execViewTxt,
        execViewSelector,
        clickWaits,
        clickSkip,
        sceneSkip,
    }
}
