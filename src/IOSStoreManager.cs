using System.Collections.Generic;
using UnityEngine;
using SA.CrossPlatform.UI;
using SA.CrossPlatform.InApp;
using SA.CrossPlatform;
using PlayFab;
using SA.IOSNative.StoreKit;
using PlayFab.ClientModels;

public class IOSStoreManager : AbstractStoreManager {
    public static string fakeIos1 = "MIIT9gYJKoZIhvcNAQcCoIIT5zCCE+MCAQExCzAJBgUrDgMCGgUAMIIDlwYJKoZIhvcNAQcBoIIDiASCA4QxggOAMAoCARQCAQEEAgwAMAsCAQMCAQEEAwwBMTALAgEOAgEBBAMCAWswCwIBEwIBAQQDDAExMAsCARkCAQEEAwIBAzANAgEKAgEBBAUWAzEyKzANAgELAgEBBAUCAw2I7DANAgENAgEBBAUCAwE6EDAOAgEBAgEBBAYCBDF/SuMwDgIBCQIBAQQGAgRQMjQ0MA4CARACAQEEBgIEMJm3ZTAQAgEPAgEBBAgCBiGrxLwjATAUAgEAAgEBBAwMClByb2R1Y3Rpb24wGAIBBAIBAgQQioEYlBJnNXohuH22w9uw5TAcAgEFAgEBBBR9CHp2PUSLCmcxRRzAn2nFZdz4BzAeAgEIAgEBBBYWFDIwMTYtMDUtMzBUMDM6MTA6NThaMB4CAQwCAQEEFhYUMjAxNi0wNS0zMFQwMzoxMDo1OFowHgIBEgIBAQQWFhQyMDE2LTA1LTE3VDAzOjU4OjIxWjApAgECAgEBBCEMH2NvbS5yZWx1ZG8ud29ybGRib3hpbmdjaGFsbGVuZ2UwTAIBBgIBAQREaOdOYilno23Qh2Pak4Ty2KPEQDi0f5hMhppzAeAQHxoYqzmhoGxhxxowmcdhXTIdOI25xPS+PgHqelo0RCsodn3r1fwwUAIBBwIBAQRI4+JkgVcMzZAB3L3NBiiQWvGkrAFsnRuQgX24JmiDbuanQOi5z1redlE0uCSPN70LVGIJfWkwc2ATecYnvzaMOX45J9CE5DQDMIIBVAIBEQIBAQSCAUoxggFGMAsCAgasAgEBBAIWADALAgIGrQIBAQQCDAAwCwICBrACAQEEAhYAMAsCAgayAgEBBAIMADALAgIGswIBAQQCDAAwCwICBrQCAQEEAgwAMAsCAga1AgEBBAIMADALAgIGtgIBAQQCDAAwDAICBqUCAQEEAwIBATAMAgIGqwIBAQQDAgEBMAwCAgavAgEBBAMCAQAwDAICBrECAQEEAwIBADAPAgIGrgIBAQQGAgQ17GOxMBkCAgamAgEBBBAMDldCQy5idWNrc3BhY2szMBoCAganAgEBBBEMDzE3MDAwMDI1MjM5Mzg3NDAaAgIGqQIBAQQRDA8xNzAwMDAyNTIzOTM4NzQwHwICBqgCAQEEFhYUMjAxNi0wNS0zMFQwMzoxMDo1N1owHwICBqoCAQEEFhYUMjAxNi0wNS0zMFQwMzoxMDo1N1qggg5lMIIFfDCCBGSgAwIBAgIIDutXh+eeCY0wDQYJKoZIhvcNAQEFBQAwgZYxCzAJBgNVBAYTAlVTMRMwEQYDVQQKDApBcHBsZSBJbmMuMSwwKgYDVQQLDCNBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9uczFEMEIGA1UEAww7QXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkwHhcNMTUxMTEzMDIxNTA5WhcNMjMwMjA3MjE0ODQ3WjCBiTE3MDUGA1UEAwwuTWFjIEFwcCBTdG9yZSBhbmQgaVR1bmVzIFN0b3JlIFJlY2VpcHQgU2lnbmluZzEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxEzARBgNVBAoMCkFwcGxlIEluYy4xCzAJBgNVBAYTAlVTMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEApc+B/SWigVvWh+0j2jMcjuIjwKXEJss9xp/sSg1Vhv+kAteXyjlUbX1/slQYncQsUnGOZHuCzom6SdYI5bSIcc8/W0YuxsQduAOpWKIEPiF41du30I4SjYNMWypoN5PC8r0exNKhDEpYUqsS4+3dH5gVkDUtwswSyo1IgfdYeFRr6IwxNh9KBgxHVPM3kLiykol9X6SFSuHAnOC6pLuCl2P0K5PB/T5vysH1PKmPUhrAJQp2Dt7+mf7/wmv1W16sc1FJCFaJzEOQzI6BAtCgl7ZcsaFpaYeQEGgmJjm4HRBzsApdxXPQ33Y72C3ZiB7j7AfP4o7Q0/omVYHv4gNJIwIDAQABo4IB1zCCAdMwPwYIKwYBBQUHAQEEMzAxMC8GCCsGAQUFBzABhiNodHRwOi8vb2NzcC5hcHBsZS5jb20vb2NzcDAzLXd3ZHIwNDAdBgNVHQ4EFgQUkaSc/MR2t5+givRN9Y82Xe0rBIUwDAYDVR0TAQH/BAIwADAfBgNVHSMEGDAWgBSIJxcJqbYYYIvs67r2R1nFUlSjtzCCAR4GA1UdIASCARUwggERMIIBDQYKKoZIhvdjZAUGATCB/jCBwwYIKwYBBQUHAgIwgbYMgbNSZWxpYW5jZSBvbiB0aGlzIGNlcnRpZmljYXRlIGJ5IGFueSBwYXJ0eSBhc3N1bWVzIGFjY2VwdGFuY2Ugb2YgdGhlIHRoZW4gYXBwbGljYWJsZSBzdGFuZGFyZCB0ZXJtcyBhbmQgY29uZGl0aW9ucyBvZiB1c2UsIGNlcnRpZmljYXRlIHBvbGljeSBhbmQgY2VydGlmaWNhdGlvbiBwcmFjdGljZSBzdGF0ZW1lbnRzLjA2BggrBgEFBQcCARYqaHR0cDovL3d3dy5hcHBsZS5jb20vY2VydGlmaWNhdGVhdXRob3JpdHkvMA4GA1UdDwEB/wQEAwIHgDAQBgoqhkiG92NkBgsBBAIFADANBgkqhkiG9w0BAQUFAAOCAQEADaYb0y4941srB25ClmzT6IxDMIJf4FzRjb69D70a/CWS24yFw4BZ3+Pi1y4FFKwN27a4/vw1LnzLrRdrjn8f5He5sWeVtBNephmGdvhaIJXnY4wPc/zo7cYfrpn4ZUhcoOAoOsAQNy25oAQ5H3O5yAX98t5/GioqbisB/KAgXNnrfSemM/j1mOC+RNuxTGf8bgpPyeIGqNKX86eOa1GiWoR1ZdEWBGLjwV/1CKnPaNmSAMnBjLP4jQBkulhgwHyvj3XKablbKtYdaG6YQvVMpzcZm8w7HHoZQ/Ojbb9IYAYMNpIr7N4YtRHaLSPQjvygaZwXG56AezlHRTBhL8cTqDCCBCIwggMKoAMCAQICCAHevMQ5baAQMA0GCSqGSIb3DQEBBQUAMGIxCzAJBgNVBAYTAlVTMRMwEQYDVQQKEwpBcHBsZSBJbmMuMSYwJAYDVQQLEx1BcHBsZSBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTEWMBQGA1UEAxMNQXBwbGUgUm9vdCBDQTAeFw0xMzAyMDcyMTQ4NDdaFw0yMzAyMDcyMTQ4NDdaMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAyjhUpstWqsgkOUjpjO7sX7h/JpG8NFN6znxjgGF3ZF6lByO2Of5QLRVWWHAtfsRuwUqFPi/w3oQaoVfJr3sY/2r6FRJJFQgZrKrbKjLtlmNoUhU9jIrsv2sYleADrAF9lwVnzg6FlTdq7Qm2rmfNUWSfxlzRvFduZzWAdjakh4FuOI/YKxVOeyXYWr9Og8GN0pPVGnG1YJydM05V+RJYDIa4Fg3B5XdFjVBIuist5JSF4ejEncZopbCj/Gd+cLoCWUt3QpE5ufXN4UzvwDtIjKblIV39amq7pxY1YNLmrfNGKcnow4vpecBqYWcVsvD95Wi8Yl9uz5nd7xtj/pJlqwIDAQABo4GmMIGjMB0GA1UdDgQWBBSIJxcJqbYYYIvs67r2R1nFUlSjtzAPBgNVHRMBAf8EBTADAQH/MB8GA1UdIwQYMBaAFCvQaUeUdgn+9GuNLkCm90dNfwheMC4GA1UdHwQnMCUwI6AhoB+GHWh0dHA6Ly9jcmwuYXBwbGUuY29tL3Jvb3QuY3JsMA4GA1UdDwEB/wQEAwIBhjAQBgoqhkiG92NkBgIBBAIFADANBgkqhkiG9w0BAQUFAAOCAQEAT8/vWb4s9bJsL4/uE4cy6AU1qG6LfclpDLnZF7x3LNRn4v2abTpZXN+DAb2yriphcrGvzcNFMI+jgw3OHUe08ZOKo3SbpMOYcoc7Pq9FC5JUuTK7kBhTawpOELbZHVBsIYAKiU5XjGtbPD2m/d73DSMdC0omhz+6kZJMpBkSGW1X9XpYh3toiuSGjErr4kkUqqXdVQCprrtLMK7hoLG8KYDmCXflvjSiAcp/3OIK5ju4u+y6YpXzBWNBgs0POx1MlaTbq/nJlelP5E3nJpmB6bz5tCnSAXpm4S6M9iGKxfh44YGuv9OQnamt86/9OBqWZzAcUaVc7HGKgrRsDwwVHzCCBLswggOjoAMCAQICAQIwDQYJKoZIhvcNAQEFBQAwYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMB4XDTA2MDQyNTIxNDAzNloXDTM1MDIwOTIxNDAzNlowYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA5JGpCR+R2x5HUOsF7V55hC3rNqJXTFXsixmJ3vlLbPUHqyIwAugYPvhQCdN/QaiY+dHKZpwkaxHQo7vkGyrDH5WeegykR4tb1BY3M8vED03OFGnRyRly9V0O1X9fm/IlA7pVj01dDfFkNSMVSxVZHbOU9/acns9QusFYUGePCLQg98usLCBvcLY/ATCMt0PPD5098ytJKBrI/s61uQ7ZXhzWyz21Oq30Dw4AkguxIRYudNU8DdtiFqujcZJHU1XBry9Bs/j743DN5qNMRX4fTGtQlkGJxHRiCxCDQYczioGxMFjsWgQyjGizjx3eZXP/Z15lvEnYdp8zFGWhd5TJLQIDAQABo4IBejCCAXYwDgYDVR0PAQH/BAQDAgEGMA8GA1UdEwEB/wQFMAMBAf8wHQYDVR0OBBYEFCvQaUeUdgn+9GuNLkCm90dNfwheMB8GA1UdIwQYMBaAFCvQaUeUdgn+9GuNLkCm90dNfwheMIIBEQYDVR0gBIIBCDCCAQQwggEABgkqhkiG92NkBQEwgfIwKgYIKwYBBQUHAgEWHmh0dHBzOi8vd3d3LmFwcGxlLmNvbS9hcHBsZWNhLzCBwwYIKwYBBQUHAgIwgbYagbNSZWxpYW5jZSBvbiB0aGlzIGNlcnRpZmljYXRlIGJ5IGFueSBwYXJ0eSBhc3N1bWVzIGFjY2VwdGFuY2Ugb2YgdGhlIHRoZW4gYXBwbGljYWJsZSBzdGFuZGFyZCB0ZXJtcyBhbmQgY29uZGl0aW9ucyBvZiB1c2UsIGNlcnRpZmljYXRlIHBvbGljeSBhbmQgY2VydGlmaWNhdGlvbiBwcmFjdGljZSBzdGF0ZW1lbnRzLjANBgkqhkiG9w0BAQUFAAOCAQEAXDaZTC14t+2Mm9zzd5vydtJ3ME/BH4WDhRuZPUc38qmbQI4s1LGQEti+9HOb7tJkD8t5TzTYoj75eP9ryAfsfTmDi1Mg0zjEsb+aTwpr/yv8WacFCXwXQFYRHnTTt4sjO0ej1W8k4uvRt3DfD0XhJ8rxbXjt57UXF6jcfiI1yiXV2Q/Wa9SiJCMR96Gsj3OBYMYbWwkvkrL4REjwYDieFfU9JmcgijNq9w2Cz97roy/5U2pbZMBjM3f3OgcsVuvaDyEO2rpzGU+12TZ/wYdV2aeZuTJC+9jVcZ5+oVK3G72TQiQSKscPHbZNnF5jyEuAF1CqitXa5PzQCQc3sHV1ITGCAcswggHHAgEBMIGjMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5AggO61eH554JjTAJBgUrDgMCGgUAMA0GCSqGSIb3DQEBAQUABIIBAJ3duVDcEOHGl+HWSrGpLxrTWjGQhmlKljqncSYkOCpbq6xdUODmNxLr7S/Qlld32j47DkMgdAT0emsHLKWsNLsWMHutE2jMlIieq3rJ7xEq/a6+1W/PLYW1/61WGsZ4dzkwjYDW4nYlVEqJkySyYpeXkTNM4eJ1q6Z3fXNad6RC44GLM1SXNoaTFOmxtt4VTrN5a2QEx77tBKk/76AUZSeq5QCCpLThzyDnkSu5OABWfqod02xQNekGY+PHJsAgdQATTgPiWM02s3sIyQu7/Ju2haJsXlpRNFiDdwgSMbwfIJceF1RhFbSMQIz6tJfsghvpbpMu7lP2g23gk5grKoU=";
    public static string fakeIos2 = "MIISnAYJKoZIhvcNAQcCoIISjTCCEokCAQExCzAJBgUrDgMCGgUAMIICPQYJKoZIhvcNAQcBoIICLgSCAioxggImMAoCARQCAQEEAgwAMAsCAQMCAQEEAwwBMTALAgEOAgEBBAMCAWowCwIBEwIBAQQDDAExMAsCARkCAQEEAwIBAzANAgEKAgEBBAUWAzEyKzANAgELAgEBBAUCAw2I7DANAgENAgEBBAUCAwE6EDAOAgEBAgEBBAYCBDF/SuMwDgIBCQIBAQQGAgRQMjQ0MA4CARACAQEEBgIEMJm3ZTAQAgEPAgEBBAgCBk1Skiv27TAUAgEAAgEBBAwMClByb2R1Y3Rpb24wGAIBBAIBAgQQzpi0UeKgq0wobT86ebf06zAcAgEFAgEBBBQn5Vg4TrTh3RWdIr1TjKd8IaXykzAeAgEIAgEBBBYWFDIwMTYtMDUtMjFUMDA6Mzc6MzVaMB4CAQwCAQEEFhYUMjAxNi0wNS0yMVQwMDozNzozNVowHgIBEgIBAQQWFhQyMDE2LTA1LTIxVDAwOjMwOjUwWjApAgECAgEBBCEMH2NvbS5yZWx1ZG8ud29ybGRib3hpbmdjaGFsbGVuZ2UwRwIBBwIBAQQ/EJH5NPFttj+zzPtrDj+dPxhyJopU18tUoXQtP7HYh/Rd3c60B9UBnjsRVS8AM5Xge3GupEaqFRPIrLgvo5ZnMFMCAQYCAQEES/88s1iv59HMqXY+G/m8hohAIcg0D0Q9hHvtyrxbTjrR/pZv/VwRNt70BN8FvhPqtFptGcrfEUW/t3ckVLoqorVcaR0cGfn2YOisa6CCDmUwggV8MIIEZKADAgECAggO61eH554JjTANBgkqhkiG9w0BAQUFADCBljELMAkGA1UEBhMCVVMxEzARBgNVBAoMCkFwcGxlIEluYy4xLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMUQwQgYDVQQDDDtBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9ucyBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTAeFw0xNTExMTMwMjE1MDlaFw0yMzAyMDcyMTQ4NDdaMIGJMTcwNQYDVQQDDC5NYWMgQXBwIFN0b3JlIGFuZCBpVHVuZXMgU3RvcmUgUmVjZWlwdCBTaWduaW5nMSwwKgYDVQQLDCNBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9uczETMBEGA1UECgwKQXBwbGUgSW5jLjELMAkGA1UEBhMCVVMwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQClz4H9JaKBW9aH7SPaMxyO4iPApcQmyz3Gn+xKDVWG/6QC15fKOVRtfX+yVBidxCxScY5ke4LOibpJ1gjltIhxzz9bRi7GxB24A6lYogQ+IXjV27fQjhKNg0xbKmg3k8LyvR7E0qEMSlhSqxLj7d0fmBWQNS3CzBLKjUiB91h4VGvojDE2H0oGDEdU8zeQuLKSiX1fpIVK4cCc4Lqku4KXY/Qrk8H9Pm/KwfU8qY9SGsAlCnYO3v6Z/v/Ca/VbXqxzUUkIVonMQ5DMjoEC0KCXtlyxoWlph5AQaCYmObgdEHOwCl3Fc9DfdjvYLdmIHuPsB8/ijtDT+iZVge/iA0kjAgMBAAGjggHXMIIB0zA/BggrBgEFBQcBAQQzMDEwLwYIKwYBBQUHMAGGI2h0dHA6Ly9vY3NwLmFwcGxlLmNvbS9vY3NwMDMtd3dkcjA0MB0GA1UdDgQWBBSRpJz8xHa3n6CK9E31jzZd7SsEhTAMBgNVHRMBAf8EAjAAMB8GA1UdIwQYMBaAFIgnFwmpthhgi+zruvZHWcVSVKO3MIIBHgYDVR0gBIIBFTCCAREwggENBgoqhkiG92NkBQYBMIH+MIHDBggrBgEFBQcCAjCBtgyBs1JlbGlhbmNlIG9uIHRoaXMgY2VydGlmaWNhdGUgYnkgYW55IHBhcnR5IGFzc3VtZXMgYWNjZXB0YW5jZSBvZiB0aGUgdGhlbiBhcHBsaWNhYmxlIHN0YW5kYXJkIHRlcm1zIGFuZCBjb25kaXRpb25zIG9mIHVzZSwgY2VydGlmaWNhdGUgcG9saWN5IGFuZCBjZXJ0aWZpY2F0aW9uIHByYWN0aWNlIHN0YXRlbWVudHMuMDYGCCsGAQUFBwIBFipodHRwOi8vd3d3LmFwcGxlLmNvbS9jZXJ0aWZpY2F0ZWF1dGhvcml0eS8wDgYDVR0PAQH/BAQDAgeAMBAGCiqGSIb3Y2QGCwEEAgUAMA0GCSqGSIb3DQEBBQUAA4IBAQANphvTLj3jWysHbkKWbNPojEMwgl/gXNGNvr0PvRr8JZLbjIXDgFnf4+LXLgUUrA3btrj+/DUufMutF2uOfx/kd7mxZ5W0E16mGYZ2+FogledjjA9z/Ojtxh+umfhlSFyg4Cg6wBA3LbmgBDkfc7nIBf3y3n8aKipuKwH8oCBc2et9J6Yz+PWY4L5E27FMZ/xuCk/J4gao0pfzp45rUaJahHVl0RYEYuPBX/UIqc9o2ZIAycGMs/iNAGS6WGDAfK+PdcppuVsq1h1obphC9UynNxmbzDscehlD86Ntv0hgBgw2kivs3hi1EdotI9CO/KBpnBcbnoB7OUdFMGEvxxOoMIIEIjCCAwqgAwIBAgIIAd68xDltoBAwDQYJKoZIhvcNAQEFBQAwYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMB4XDTEzMDIwNzIxNDg0N1oXDTIzMDIwNzIxNDg0N1owgZYxCzAJBgNVBAYTAlVTMRMwEQYDVQQKDApBcHBsZSBJbmMuMSwwKgYDVQQLDCNBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9uczFEMEIGA1UEAww7QXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDKOFSmy1aqyCQ5SOmM7uxfuH8mkbw0U3rOfGOAYXdkXqUHI7Y5/lAtFVZYcC1+xG7BSoU+L/DehBqhV8mvexj/avoVEkkVCBmsqtsqMu2WY2hSFT2Miuy/axiV4AOsAX2XBWfODoWVN2rtCbauZ81RZJ/GXNG8V25nNYB2NqSHgW44j9grFU57Jdhav06DwY3Sk9UacbVgnJ0zTlX5ElgMhrgWDcHld0WNUEi6Ky3klIXh6MSdxmilsKP8Z35wugJZS3dCkTm59c3hTO/AO0iMpuUhXf1qarunFjVg0uat80YpyejDi+l5wGphZxWy8P3laLxiX27Pmd3vG2P+kmWrAgMBAAGjgaYwgaMwHQYDVR0OBBYEFIgnFwmpthhgi+zruvZHWcVSVKO3MA8GA1UdEwEB/wQFMAMBAf8wHwYDVR0jBBgwFoAUK9BpR5R2Cf70a40uQKb3R01/CF4wLgYDVR0fBCcwJTAjoCGgH4YdaHR0cDovL2NybC5hcHBsZS5jb20vcm9vdC5jcmwwDgYDVR0PAQH/BAQDAgGGMBAGCiqGSIb3Y2QGAgEEAgUAMA0GCSqGSIb3DQEBBQUAA4IBAQBPz+9Zviz1smwvj+4ThzLoBTWobot9yWkMudkXvHcs1Gfi/ZptOllc34MBvbKuKmFysa/Nw0Uwj6ODDc4dR7Txk4qjdJukw5hyhzs+r0ULklS5MruQGFNrCk4QttkdUGwhgAqJTleMa1s8Pab93vcNIx0LSiaHP7qRkkykGRIZbVf1eliHe2iK5IaMSuviSRSqpd1VAKmuu0swruGgsbwpgOYJd+W+NKIByn/c4grmO7i77LpilfMFY0GCzQ87HUyVpNur+cmV6U/kTecmmYHpvPm0KdIBembhLoz2IYrF+Hjhga6/05Cdqa3zr/04GpZnMBxRpVzscYqCtGwPDBUfMIIEuzCCA6OgAwIBAgIBAjANBgkqhkiG9w0BAQUFADBiMQswCQYDVQQGEwJVUzETMBEGA1UEChMKQXBwbGUgSW5jLjEmMCQGA1UECxMdQXBwbGUgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkxFjAUBgNVBAMTDUFwcGxlIFJvb3QgQ0EwHhcNMDYwNDI1MjE0MDM2WhcNMzUwMjA5MjE0MDM2WjBiMQswCQYDVQQGEwJVUzETMBEGA1UEChMKQXBwbGUgSW5jLjEmMCQGA1UECxMdQXBwbGUgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkxFjAUBgNVBAMTDUFwcGxlIFJvb3QgQ0EwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDkkakJH5HbHkdQ6wXtXnmELes2oldMVeyLGYne+Uts9QerIjAC6Bg++FAJ039BqJj50cpmnCRrEdCju+QbKsMflZ56DKRHi1vUFjczy8QPTc4UadHJGXL1XQ7Vf1+b8iUDulWPTV0N8WQ1IxVLFVkds5T39pyez1C6wVhQZ48ItCD3y6wsIG9wtj8BMIy3Q88PnT3zK0koGsj+zrW5DtleHNbLPbU6rfQPDgCSC7EhFi501TwN22IWq6NxkkdTVcGvL0Gz+PvjcM3mo0xFfh9Ma1CWQYnEdGILEINBhzOKgbEwWOxaBDKMaLOPHd5lc/9nXmW8Sdh2nzMUZaF3lMktAgMBAAGjggF6MIIBdjAOBgNVHQ8BAf8EBAMCAQYwDwYDVR0TAQH/BAUwAwEB/zAdBgNVHQ4EFgQUK9BpR5R2Cf70a40uQKb3R01/CF4wHwYDVR0jBBgwFoAUK9BpR5R2Cf70a40uQKb3R01/CF4wggERBgNVHSAEggEIMIIBBDCCAQAGCSqGSIb3Y2QFATCB8jAqBggrBgEFBQcCARYeaHR0cHM6Ly93d3cuYXBwbGUuY29tL2FwcGxlY2EvMIHDBggrBgEFBQcCAjCBthqBs1JlbGlhbmNlIG9uIHRoaXMgY2VydGlmaWNhdGUgYnkgYW55IHBhcnR5IGFzc3VtZXMgYWNjZXB0YW5jZSBvZiB0aGUgdGhlbiBhcHBsaWNhYmxlIHN0YW5kYXJkIHRlcm1zIGFuZCBjb25kaXRpb25zIG9mIHVzZSwgY2VydGlmaWNhdGUgcG9saWN5IGFuZCBjZXJ0aWZpY2F0aW9uIHByYWN0aWNlIHN0YXRlbWVudHMuMA0GCSqGSIb3DQEBBQUAA4IBAQBcNplMLXi37Yyb3PN3m/J20ncwT8EfhYOFG5k9RzfyqZtAjizUsZAS2L70c5vu0mQPy3lPNNiiPvl4/2vIB+x9OYOLUyDTOMSxv5pPCmv/K/xZpwUJfBdAVhEedNO3iyM7R6PVbyTi69G3cN8PReEnyvFteO3ntRcXqNx+IjXKJdXZD9Zr1KIkIxH3oayPc4FgxhtbCS+SsvhESPBgOJ4V9T0mZyCKM2r3DYLP3uujL/lTaltkwGMzd/c6ByxW69oPIQ7aunMZT7XZNn/Bh1XZp5m5MkL72NVxnn6hUrcbvZNCJBIqxw8dtk2cXmPIS4AXUKqK1drk/NAJBzewdXUhMYIByzCCAccCAQEwgaMwgZYxCzAJBgNVBAYTAlVTMRMwEQYDVQQKDApBcHBsZSBJbmMuMSwwKgYDVQQLDCNBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9uczFEMEIGA1UEAww7QXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkCCA7rV4fnngmNMAkGBSsOAwIaBQAwDQYJKoZIhvcNAQEBBQAEggEAT/a9QIig7/WLsII+s9dVUrovABCV5cAv4woYHVdLPODoeu/hQYQ0E08WG4PmiNd5kYBCgxrJ2B9eR+y18RvKpa+2Rh4Qh4z8pt9tLVKvIP5l7HpmGopBb/Js3eMkTO5kNfbpYzq+Uq58v40a1xsvImWE93J9RTkMrjWqq43l1lzWfre94Qybmdax+VRz1W3B9GYBJ+2SlRpctfmrcnMolVWBEThDInj24ZbCk2D0iggGqvYwYPP94tJWddINTJsDTe6M5L6SBVhg0eib2/ACmJqyvzmTYvMrRHtiadU/MS3BWUq8Gfpxn5zXWLvvTFjPdnkcC7twU4A/WZU3hTHQeg==";
    public static Dictionary<string, string> storePriceList = new Dictionary<string, string>();
    public static Dictionary<string, float> storePriceOnlyList = new Dictionary<string, float>();
    protected static UM_iTransaction m_currentPurchasedBillingResult = null;
    private static int fakeReceivenum = 0;
    public static bool isFakeReceive = false;
    public void setfakerecipe()
    {
        if (isFakeReceive)
        {
            isFakeReceive = false;
        }
        else
        {
            isFakeReceive = true;
        }
    }

    public override void OnRestoreTransactionsComplete(SA.Foundation.Templates.SA_Result result)
    {
        UM_NativeDialogBuilder b;
        if(result.IsSucceeded)
        { 
        b = new UM_NativeDialogBuilder("Success", "Restore Compleated ");
            PlayerData.updateInventory();

        }
        else

            b = new UM_NativeDialogBuilder("Error: " + result.Error.Code, result.Error.Message);
            b.SetPositiveButton("OK", delegate ()
            {

            });
            b.Build().Show();
        LoadingManager.Set(true);

    }

    protected override void OnStoreKitInitComplete(SA.Foundation.Templates.SA_Result result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("[STORE MANAGER] Inited successfully, Available products count: " + SA.CrossPlatform.InApp.UM_InAppService.Client.Products.Count);

            foreach (UM_iProduct p in SA.CrossPlatform.InApp.UM_InAppService.Client.Products)
            {
                storePriceList.Add(p.Id, p.Price);
                storePriceOnlyList.Add(p.Id, p.PriceInMicros / 1000000f);
                Debug.Log("id" + p.Id);
            }
        }
        else
        {
            PopUpHandler.ActivatePopup("[STORE MANAGER] StoreKit Init Failed.", "  Error code: " + result.Error.Code + "\nError description:" + result.Error.Message, null, string.Empty, null, string.Empty, null, false);
        }
    }

    public override void Restore()
    {
        SA.CrossPlatform.InApp.UM_InAppService.Client.RestoreCompletedTransactions();
    }

    public override void OnTransactionUpdated(UM_iTransaction transaction)
    {
        Debug.Log("OnTransactionUpdate: " + transaction.ProductId);
        Debug.Log("OnTransactionUpdate: state: " + transaction.State);
        string receipt = ISN_SKPaymentQueue.AppStoreReceipt.AsBase64String;
        switch (transaction.State)
        {
            case UM_TransactionState.Restored:

                RestoreIOSPurchasesRequest request = new RestoreIOSPurchasesRequest();
                request.ReceiptData = receipt;
                PlayFabClientAPI.RestoreIOSPurchases(request, r =>{ RestoreComplete(r); },er => { RestoreError(er); });
                break;

            case UM_TransactionState.Purchased:
                string currenct = UM_InAppService.Client.GetProductById(m_purchasedSku).PriceCurrencyCode;
                int priceInCents = (int)(UM_InAppService.Client.GetProductById(m_purchasedSku).PriceInMicros / 1000f); // this is an INT in the API, not an array of bytes
                m_transaction = transaction;


                if (!isFakeReceive)
                {
                    PlayfabManager.validateIOSPurchase(receipt, currenct, priceInCents, onValidateIOS);
                }
                else
                {
                    Debug.Log("[STORE MANAGER] FAKE RECEIVE" + fakeReceivenum);
                    string fakerecipe = fakeIos1;
                    if (fakeReceivenum == 0)
                    {
                        fakeReceivenum = 1;
                        fakerecipe = fakeIos1;
                    }
                    else
                    {
                        fakeReceivenum = 0;
                        fakerecipe = fakeIos2;
                    }
                    PlayfabManager.validateIOSPurchase(fakerecipe, currenct, priceInCents, onValidateIOS);
                }

                break;
            case UM_TransactionState.Deferred:
                PurchaseError();

                break;
            case UM_TransactionState.Failed:
                LoadingManager.Set(false);
                Debug.Log("Transaction failed with error, code: " + transaction.Error.Code);
                Debug.Log("Transaction failed with error, description: " + transaction.Error.Message);

                PurchaseError();

                break;

        }

    }

    public void onValidateIOS(bool success, string results)
    {
        LoadingManager.Set(false);
        Debug.Log(" [VALIDATION] onValidateAndroid: " + success + " " + results);
        if (success)
        {
            Debug.Log(" [VALIDATION] validation Succes: " + results);

            Debug.Log(" [VALIDATION] consume " + results);
            FinishTransaction();
        }
        else
        {
            Debug.Log(" [VALIDATION] validation Error: " + results);

            PurchaseErrorValidation();

        }
    }

    public static void RestoreComplete(RestoreIOSPurchasesResult res)
    {
        LoadingManager.Set(false);

    }

    public static void RestoreError(PlayFabError err)
    {
        string restorestatus = "Error";
        string restorecode = string.Empty;
        switch (err.HttpCode)
        {
            case 1021:
                restorecode = "Invalid Receipt";
                break;
            case 1022:
                restorecode = "Receipt Already Used";
                break;
            case 1096:
                restorecode = "Receipt Does Not Contain In App Items";
                break;
            case 1097:
                restorecode = "Receipt Contains Multiple In App Items";
                break;
            case 1098:
                restorecode = "Invalid Bundle ID";
                break;
            case 1051:
                restorecode = "Invalid Virtual Currency";
                break;
            case 1127:
                restorecode = "Downstream Service Unavailable";
                break;
            case 1178:
                restorecode = "No Matching Catalog Item For Receipt";
                break;
            case 1179:
                restorecode = "Invalid Currency Code";
                break;
            default:
                break;

        }
        LoadingManager.Set(false);
        PopUpHandler.ActivatePopup(restorestatus, restorecode, null, string.Empty, null, string.Empty, null, false);
    }

}
