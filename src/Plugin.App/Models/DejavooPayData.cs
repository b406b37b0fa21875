/*
 * Result of DejavooTerminalService.Pay: amount, tip, tax and card number, fillable only inside
 * this assembly.
 */
namespace Plugin.App.Models
{
    public class DejavooPayData
    {
        public decimal Amount { get; internal set; }
        public decimal Tip { get; internal set; }
        public decimal Tax { get; internal set; }
        public string CardNumber { get; internal set; }
    }

}
