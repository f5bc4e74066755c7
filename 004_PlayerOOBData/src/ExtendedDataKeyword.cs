using PlayerOOB.Xml;
using PlayerOOB.Constants;
using PlayerOOB.Model;

namespace PlayerOOB.Data
{
}
