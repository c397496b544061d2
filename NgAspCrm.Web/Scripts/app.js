/*
 * The single-page client: html5 routes for every path RouteConfig sends to Home/Index. Module
 * screens load their List and Update views as templates and post JSON to the controllers.
 */
(function () {
    'use strict';
    var app = angular.module('crm', ['ngRoute']);
    var modules = { account: 'Account', contact: 'Contact', lead: 'Lead', opportunity: 'Opportunity', campaign: 'Campaign', currency: 'Currency', user: 'User' };
    var picks = {
        users: '/User/GetSelectUserInfo', accounts: '/Account/GetSelectAccountInfo', contacts: '/Contact/GetSelectContactInfo',
        campaigns: '/Campaign/GetSelectCampaignInfo', currencies: '/Currency/GetSelectCurrencyInfo'
    };
    var open = ['/login', '/logout', '/about', '/error', '/unavailable'];

    // MVC's Json() writes dates as "/Date(ms)/"; forms and filters want Date objects.
    function dates(value) {
        if (typeof value === 'string') {
            var match = /^\/Date\((-?\d+)\)\/$/.exec(value);
            return match ? new Date(+match[1]) : value;
        }
        angular.forEach(value, function (v, k) { value[k] = dates(v); });
        return value;
    }

    app.config(['$routeProvider', '$locationProvider', '$httpProvider', function ($routeProvider, $locationProvider, $httpProvider) {
        $locationProvider.html5Mode(true);
        angular.forEach(modules, function (name, path) {
            $routeProvider
                .when('/' + path, { templateUrl: '/' + name + '/List', controller: 'ListCtrl', module: name })
                .when('/' + path + '/add', { templateUrl: '/' + name + '/Create', controller: 'ItemCtrl', module: name })
                .when('/' + path + '/edit/:id', { templateUrl: function (p) { return '/' + name + '/Item/' + p.id; }, controller: 'ItemCtrl', module: name })
                .when('/' + path + '/view/:id', { templateUrl: function (p) { return '/' + name + '/Item/' + p.id; }, controller: 'ItemCtrl', module: name, readOnly: true });
        });
        $routeProvider
            .when('/user/psw/:id', { templateUrl: 'psw.html', controller: 'PswCtrl' })
            .when('/login', { templateUrl: 'login.html', controller: 'LoginCtrl' })
            .when('/logout', { templateUrl: 'logout.html', controller: 'LogoutCtrl' })
            .when('/about', { templateUrl: 'about.html' })
            .when('/error', { templateUrl: 'error.html' })
            .when('/unavailable', { templateUrl: 'unavailable.html' })
            .otherwise({ redirectTo: '/account' });
        $httpProvider.interceptors.push('failures');
    }]);

    // A refused request is redirected by forms authentication to /login, which answers with this
    // shell; that, a failed request and an unreachable server each get their own screen.
    app.factory('failures', ['$q', '$location', '$window', function ($q, $location, $window) {
        return {
            response: function (response) {
                if (typeof response.data === 'string' && response.data.indexOf('ng-app="crm"') >= 0) {
                    $window.sessionStorage.removeItem('user');
                    $location.path('/login');
                    return $q.reject(response);
                }
                return response;
            },
            responseError: function (response) {
                $location.path(response.status <= 0 ? '/unavailable' : '/error');
                return $q.reject(response);
            }
        };
    }]);

    app.run(['$rootScope', '$location', '$window', function ($rootScope, $location, $window) {
        $rootScope.$on('$routeChangeStart', function (event, next) {
            if (!$window.sessionStorage.getItem('user') && open.indexOf($location.path()) < 0) {
                event.preventDefault();
                $location.path('/login');
            }
        });
    }]);

    app.controller('ShellCtrl', ['$scope', '$window', function ($scope, $window) {
        $scope.$on('$routeChangeSuccess', function () {
            $scope.user = angular.fromJson($window.sessionStorage.getItem('user'));
        });
    }]);

    function loadPicks($scope, $http) {
        $scope.picks = {};
        angular.forEach(picks, function (url, name) {
            $http.post(url, {}).then(function (r) { $scope.picks[name] = r.data; });
        });
    }

    app.controller('ListCtrl', ['$scope', '$http', '$route', '$window', function ($scope, $http, $route, $window) {
        var name = $route.current.$$route.module;
        $scope.search = { selectedTab: '0' };
        $scope.find = function () {
            $http.post('/' + name + '/GetList', $scope.search).then(function (r) { $scope.rows = dates(r.data); });
        };
        $scope.remove = function (id) {
            if ($window.confirm('Delete this item?')) {
                $http.post('/' + name + '/Delete', { id: id }).then($scope.find);
            }
        };
        $scope.report = function () {
            var criteria = $window.btoa(unescape(encodeURIComponent(angular.toJson($scope.search))));
            $window.open('/' + name + '/Report?id=' + encodeURIComponent(criteria));
        };
        loadPicks($scope, $http);
        $scope.find();
    }]);

    app.controller('ItemCtrl', ['$scope', '$http', '$route', '$routeParams', '$location', '$window', function ($scope, $http, $route, $routeParams, $location, $window) {
        var route = $route.current.$$route, name = route.module, list = '/' + name.toLowerCase();
        $scope.readOnly = !!route.readOnly;
        $scope.item = { EmailAddresses: [] };
        if ($routeParams.id) {
            $http.post('/' + name + '/GetItem', { id: $routeParams.id }).then(function (r) { $scope.item = dates(r.data); });
        }
        loadPicks($scope, $http);
        $scope.addEmail = function () {
            $scope.item.EmailAddresses.push({ EmailAddress: '', Primary: $scope.item.EmailAddresses.length === 0, OptedOut: false, Invalid: false });
        };
        // AmountUSD of an opportunity: the amount divided by the chosen currency's rate.
        $scope.usd = function () {
            angular.forEach($scope.picks.currencies, function (c) {
                if (c.Id === $scope.item.CurrencyId && $scope.item.Amount != null) {
                    $scope.item.AmountUSD = $scope.item.Amount / parseFloat(c.ConversionRate);
                }
            });
        };
        $scope.save = function () {
            $http.post('/' + name + '/Update', $scope.item).then(function (r) {
                if (r.data === true) {
                    $location.path(list);
                } else {
                    $scope.message = 'Not saved: check the required fields.';
                }
            });
        };
        $scope.remove = function (id) {
            if ($window.confirm('Delete this item?')) {
                $http.post('/' + name + '/Delete', { id: id }).then(function () { $location.path(list); });
            }
        };
    }]);

    app.controller('PswCtrl', ['$scope', '$http', '$routeParams', function ($scope, $http, $routeParams) {
        $scope.psw = { id: $routeParams.id };
        $scope.change = function () {
            $http.post('/User/ChangePassword', $scope.psw).then(function () {
                $scope.message = 'Sent. The password changes only if the old password was right.';
            });
        };
    }]);

    app.controller('LoginCtrl', ['$scope', '$http', '$location', '$window', function ($scope, $http, $location, $window) {
        $scope.credentials = {};
        $scope.login = function () {
            $http.post('/User/Login', $scope.credentials).then(function (r) {
                if (r.data && r.data.UserId) {
                    $window.sessionStorage.setItem('user', angular.toJson(r.data));
                    $location.path('/account');
                } else {
                    $scope.message = 'Wrong user name or password.';
                }
            });
        };
    }]);

    app.controller('LogoutCtrl', ['$http', '$window', function ($http, $window) {
        $window.sessionStorage.removeItem('user');
        $http.post('/User/Logout', {});
    }]);
})();
