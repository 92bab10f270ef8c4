/*
 * Pairs a state string with a message string.
 */
namespace PRIVELIA.Model
{
    public class ResultData
    {
        public string state { get; set; }
        public string message { get; set; }
    }
}
