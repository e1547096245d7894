namespace AIChatViewer
{
    /// <summary>
    /// Class holding the paths to the exported data files.
    /// </summary>
    public class JsonData
    {



        public string geminiPath;
        public string gptPath;

        public string claudePath;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public JsonData()
        {
            // Starts with empty strings rather than null, so callers can test the paths with
            // string methods.
            geminiPath = "";
            gptPath = "";
            claudePath = "";
        }


    }
}
