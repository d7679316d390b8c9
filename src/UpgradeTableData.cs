/*
 * A table row type with no fields or members.
 */
using System.Collections.Generic;

public class UpgradeTableData
{
}
