@echo off
rem Resets the registration status of all installed versions by removing the entitlement data store.
del /f /q "%ProgramData%\Intuit\Entitlement Client\v8\EntitlementDataStore.ecml"
