/*
 * Declares the callback signatures for the data layer's events. Most come in Ok and Error pairs
 * over the same argument type (login, logged-in check, media enabled, HKS, APA, track), so one
 * args class carries both outcomes. The first two take the typed PlayerMedia or
 * PlayerMediaLicenser as sender instead of object. SubtitlesSuccessRoutedEventHandler sits in the
 * Types namespace, so code using it must import that namespace as well.
 */
using System.Windows;

namespace PlayerOOB.Data
{
    public delegate void DataProviderRequestOK(PlayerMedia sender, RoutedEventArgs e);
    public delegate void PlayerGetLicenserRoutedEventHandler(PlayerMediaLicenser sender, RoutedEventArgs e);
    public delegate void PlayerRoutedEventHandler(object sender, PlayerRoutedEventArgs e);

    public delegate void IsLoggedInOkRoutedEventHandler(object sender, IsLoggedInRoutedEventArgs e);
    public delegate void IsLoggedInErrorRoutedEventHandler(object sender, IsLoggedInRoutedEventArgs e);
    public delegate void LoginOkRoutedEventHandler(object sender, LoginRoutedEventArgs e);
    public delegate void LoginErrorRoutedEventHandler(object sender, LoginRoutedEventArgs e);
    public delegate void UserPasswordInvalidRoutedEventHandler(object sender, UserPasswordInvalidRoutedEventArgs e);
    public delegate void PlayerEstGetMediaEnabledOkRoutedEventHandler(object sender, PlayerEstGetMediaEnabledRoutedEventArgs e);
    public delegate void PlayerEstGetMediaEnabledErrorRoutedEventHandler(object sender, PlayerEstGetMediaEnabledRoutedEventArgs e);
    public delegate void HKSOkRoutedEventHandler(object sender, HKSRoutedEventArgs e);
    public delegate void HKSErrorRoutedEventHandler(object sender, HKSRoutedEventArgs e);
    public delegate void APAOkRoutedEventHandler(object sender, APARoutedEventArgs e);
    public delegate void APAErrorRoutedEventHandler(object sender, APARoutedEventArgs e);
    public delegate void TrackOkRoutedEventHandler(object sender, TrackRoutedEventArgs e);
    public delegate void TrackErrorRoutedEventHandler(object sender, TrackRoutedEventArgs e);
}

namespace PlayerOOB.Data.Types
{
    public delegate void SubtitlesSuccessRoutedEventHandler(object sender, SubtitlesRoutedEventArgs e);
}
