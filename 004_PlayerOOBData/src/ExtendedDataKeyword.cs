
namespace PlayerOOB.Data
{
}
