/*
 * Filters legacy purchase packages to one experiment variant and returns a new list ordered by
 * button index, leaving the input list's order untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public static class ConstantsEx
{
    public static List<LegacyPurchasePackage> GetPackagesWithExperimentVariant(this List<LegacyPurchasePackage> allPackages, int variant)
    {

        List<LegacyPurchasePackage> packagesWithExperimentVariant =
            (from p in allPackages where p.ExperimentVariant == variant select p).ToList();

        // List.Sort is unstable, so packages sharing a ButtonIndex may appear in any relative
        // order.
        packagesWithExperimentVariant.Sort((a, b) => a.ButtonIndex.CompareTo(b.ButtonIndex));
        return packagesWithExperimentVariant;
    }

}
