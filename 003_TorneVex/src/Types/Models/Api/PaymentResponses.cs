/*
 * Holds a shared constant message for a failed payment.
 */
using System;

namespace TorneVex.Types.Models.Api
{
    public class PaymentResponses
    {
        public const String PaymentFailedMessage = "Payment failed";
    }
}
