namespace Common
{
    /// <summary>
    /// The owls passed on the wheel: one for each completed level.
    /// </summary>
    public static class OwlManager
    {
        public static int GetPassedOwlCount()
        {
            int count = 0;
            for (int i = 0; i < LevelList.Levels().Length; ++i)
            {
                if (PlayerPrefManager.GetLevel(i).status == LevelState.Status.Completed)
                    ++count;
            }
            return count;
        }
    }
}
