/*
 * Defines text alignment, change and payment choices as named values.
 */
namespace Normevio
{
    public enum FPTextAlign { Center, Right, Left }
    public enum FPChangeType { Cash, SameAsPayment, ForeignCurrency }
    public enum FPPaymentType { Cash, Card, Cheque, Coupon, ForeignCurrency }
}
