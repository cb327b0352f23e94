namespace GameFrameWork
{
    /// <summary>
    /// What a failed asynchronous download reports with its error event.
    /// </summary>
    public class AsynErrorVO
    {
        public string msg;
    }
}
