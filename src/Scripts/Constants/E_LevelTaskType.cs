public enum E_LevelTaskType {
    /// <summary>
    /// ChipsRemove is zero, the default for an unassigned task.
    /// </summary>
    ChipsRemove, // убрать все фишки
    WordsCollect, // собрать 2 слова
    AnchorDown, // прокачать анкор
    WordsFind, // найти 5 слов
    StepsMake, // сделать N ходов
    ParasitesRemove // убрать паразитов
}
