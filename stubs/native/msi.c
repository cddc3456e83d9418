/* Stand-in for msi.dll (Windows Installer) on Mono/Linux: only the functions this program calls.
 * The product table is an INI file named by the environment variable MSI_PRODUCTS_INI; unset or
 * absent, nothing is installed. One section per product code, with the keys UpgradeCode, State
 * (an INSTALLSTATE number, 5 = installed; a product without it counts as installed) and Features
 * (comma-separated); every other key is a product property for MsiGetProductInfo. */
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "winstubs.h"

#define ERROR_SUCCESS 0
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define INSTALLSTATE_UNKNOWN (-1)
#define INSTALLSTATE_DEFAULT 5
#define GUID_BUFFER 39

static void read_table(ini_file *table)
{
    winstub_ini_read(getenv("MSI_PRODUCTS_INI"), table);
}

/* The index-th distinct section (product code) whose UpgradeCode matches, or any when upgradeCode
 * is NULL. */
static const char *nth_product(const ini_file *table, const char *upgradeCode, uint32_t index)
{
    int i, j;
    for (i = 0; i < table->count; i++) {
        const char *product = table->items[i].section, *code;
        int seen = 0;
        for (j = 0; j < i && !seen; j++)
            seen = strcasecmp(table->items[j].section, product) == 0;
        if (seen) continue;
        code = winstub_ini_value(table, product, "UpgradeCode");
        if (upgradeCode && (!code || strcasecmp(code, upgradeCode) != 0)) continue;
        if (index-- == 0) return product;
    }
    return NULL;
}

static int has_product(const ini_file *table, const char *product)
{
    int i;
    for (i = 0; product && i < table->count; i++)
        if (strcasecmp(table->items[i].section, product) == 0) return 1;
    return 0;
}

static int enum_products(const WCHAR *upgradeCode, uint32_t index, WCHAR *productBuf)
{
    ini_file table;
    char *code = winstub_narrow(upgradeCode);
    const char *product;
    int result = ERROR_NO_MORE_ITEMS;

    read_table(&table);
    product = nth_product(&table, code, index);
    if (product) {
        winstub_widen(product, productBuf, GUID_BUFFER);
        result = ERROR_SUCCESS;
    }
    winstub_ini_free(&table);
    free(code);
    return result;
}

int MsiEnumProducts(uint32_t index, WCHAR *productBuf)
{
    return enum_products(NULL, index, productBuf);
}

int MsiEnumRelatedProducts(const WCHAR *upgradeCode, uint32_t reserved, uint32_t index, WCHAR *productBuf)
{
    (void)reserved;
    if (!upgradeCode) return ERROR_NO_MORE_ITEMS;
    return enum_products(upgradeCode, index, productBuf);
}

int MsiEnumFeatures(const WCHAR *productCode, uint32_t index, WCHAR *featureBuf, WCHAR *parentBuf)
{
    ini_file table;
    char *product = winstub_narrow(productCode), *features = NULL, *token, *rest;
    int result = ERROR_UNKNOWN_PRODUCT;

    read_table(&table);
    if (has_product(&table, product)) {
        const char *list = winstub_ini_value(&table, product, "Features");
        result = ERROR_NO_MORE_ITEMS;
        features = strdup(list ? list : "");
        for (token = strtok_r(features, ",", &rest); token; token = strtok_r(NULL, ",", &rest)) {
            while (*token == ' ') token++;
            if (!*token) continue;
            if (index-- == 0) {
                char *end = token + strlen(token);
                while (end > token && end[-1] == ' ') *--end = '\0';
                winstub_widen(token, featureBuf, GUID_BUFFER);
                if (parentBuf) parentBuf[0] = 0;
                result = ERROR_SUCCESS;
                break;
            }
        }
    }
    winstub_ini_free(&table);
    free(features);
    free(product);
    return result;
}

/* *length goes in as the buffer size and comes back as the value's length; a buffer that cannot
 * hold the value and its terminator gets ERROR_MORE_DATA. */
int MsiGetProductInfo(const WCHAR *productCode, const WCHAR *property, WCHAR *valueBuf, uint32_t *length)
{
    ini_file table;
    char *product = winstub_narrow(productCode), *name = winstub_narrow(property);
    const char *value = NULL;
    int result = ERROR_UNKNOWN_PRODUCT;

    read_table(&table);
    if (has_product(&table, product)) {
        result = ERROR_UNKNOWN_PROPERTY;
        if (name && strcasecmp(name, "UpgradeCode") != 0 && strcasecmp(name, "State") != 0 && strcasecmp(name, "Features") != 0)
            value = winstub_ini_value(&table, product, name);
    }
    if (value) {
        uint32_t needed = (uint32_t)winstub_wide_length(value);
        if (!valueBuf || *length <= needed) {
            result = ERROR_MORE_DATA;
        } else {
            winstub_widen(value, valueBuf, (int)*length);
            result = ERROR_SUCCESS;
        }
        *length = needed;
    }
    winstub_ini_free(&table);
    free(product);
    free(name);
    return result;
}

int MsiQueryProductState(const char *productCode)
{
    ini_file table;
    int state = INSTALLSTATE_UNKNOWN;

    read_table(&table);
    if (has_product(&table, productCode)) {
        const char *value = winstub_ini_value(&table, productCode, "State");
        state = value ? atoi(value) : INSTALLSTATE_DEFAULT;
    }
    winstub_ini_free(&table);
    return state;
}
