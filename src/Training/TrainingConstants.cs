namespace Training
{
    /// <summary>
    /// Const values compile into callers; changing one needs those callers rebuilt.
    /// </summary>
    public static class TrainingConstants
    {
        /// <summary>
        /// Название предмета, который проигрывает обучение
        /// </summary>
        public const string TRAINING_ITEM = "Training";
    }
}
