/*
 * Checks payment methods against the "paymentmethod_select" restriction. Only methods that have
 * usage enabled and are built in, or inherited from a built-in method, are checked against the
 * list. A refused method that has a parent still passes when its root method's unique ID is
 * allowed.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Global;

namespace Quaretix.InShop.BusinessLayer
{
    public class PaymentMethodValidator : ISObjectBaseValidator
    {
        public PaymentMethodValidator(BusinessCore core) : base(core, "paymentmethod_select")
        {
        }

        protected override bool IsObjectEnabled(ISObjectBase obj)
        {
            PaymentMethod payment = obj as PaymentMethod;
            if (payment != null)
                return payment.UsageEnabled && (payment.ISObject.BuiltIn || payment.InheritedFromBuiltIn);
            else
                return base.IsObjectEnabled(obj);
        }

        /// <summary>
        /// For example, a child method whose own UID is not listed passes when its root's UID is
        /// listed.
        /// </summary>
        public override bool IsValid(BaseBusinessObject obj)
        {
            PaymentMethod payment = obj as PaymentMethod;
            bool result = base.IsValid(obj);
            // Pokud platební metoda není povolena, zkusím zda je povolena její kořenová metoda.
            if (!result && payment.ParentPayment != null)
            {
                payment = payment.GetRootMethod();
                if (payment != null)
                    result = IsAllowed(payment);
            }
            return result;
        }

    }
}
