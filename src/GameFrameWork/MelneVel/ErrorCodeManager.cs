/*
 * Looks up the localized text for a server result code in ErrorCode.txt, under a key made of the
 * destination, an underscore and the result.
 */
namespace GameFrameWork.MelneVel
{
    public class ErrorCodeManager
    {
        public static readonly ErrorCodeManager instance = new ErrorCodeManager();
        public ErrorCodeManager()
        {
        }

        public string GetErrorCodeTxt(int dest, int selfDest, int result)
        {
            // E.g. dest 0, selfDest 1500, result -3: realDest starts as 1500, falls under both
            // limits below, and the key becomes '-1_-3'.
            int realDest = dest > 0 ? dest : selfDest;
            //兼容以前 第一快以前没有写0xx_code的替地没有控制down 
            if (System.Math.Abs(result) < 10000 && realDest < 2000)
            {
                realDest = -1;
            }
            string txt = XLocalizationManager.instance.GetValue("ErrorCode.txt",realDest + "_" + result.ToString());
            return txt;
        }
    }
}
