/*
 * Marks a member with an integer execution order stored in a public field.
 */
namespace SYDATO.Core
{
    using System;

    public class ExecutionOrderAttribute : Attribute
    {
        public int order;

        public ExecutionOrderAttribute(int order)
        {
            this.order = order;
        }
    }
}
