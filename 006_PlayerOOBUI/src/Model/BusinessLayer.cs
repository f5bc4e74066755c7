/*
 * Implements IBusinessLayer and adds no members of its own.
 */
namespace PlayerOOB.UI.Model
{
    public  class BusinessLayer : IBusinessLayer
    {
    }
}
