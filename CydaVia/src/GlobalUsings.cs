// Code across the library writes CountryParams.RegionCode / CountryParams.Region inside namespaces where
// the namespace CydaVia.Params.CountryParams is not reachable by that short name; this alias makes it so.
global using CountryParams = CydaVia.Params.CountryParams;
