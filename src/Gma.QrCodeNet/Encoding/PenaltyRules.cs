/*
 * Four penalty rules, and each value equals its rule number, starting at 1.
 */
namespace Gma.QrCodeNet.Encoding {
    internal enum PenaltyRules : int {
        Rule01 = 1,
        Rule02 = 2,
        Rule03 = 3,
        Rule04 = 4
    }
}
