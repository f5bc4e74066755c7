/*
 * Empty marker interface for business-layer types; declares no members.
 */
namespace PlayerOOB.UI.Model
{
    public interface IBusinessLayer
    {
    }
}
